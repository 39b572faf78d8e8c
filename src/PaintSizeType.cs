/// <summary>
/// Paint sizes: Big at zero, the default, and Small at one.
/// </summary>
public enum PaintSizeType
{
    Big = 0,
    Small = 1,
}
