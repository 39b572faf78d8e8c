/// <summary>
/// Touch phases: Press at zero, Hold at one, Release at two.
/// </summary>
public enum STTouchState
{
    Press = 0,
    Hold = 1,
    Release = 2,
}
