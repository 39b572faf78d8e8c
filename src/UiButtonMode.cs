/// <summary>
/// UI button modes: None at zero, then In, Out, Remove and Appear.
/// </summary>
public enum UiButtonMode
{
    None = 0,
    In = 1,
    Out = 2,
    Remove = 3,
    Appear = 4,
}
