/// <summary>
/// Braid sizes: Small at zero, the default, and Big at one.
/// </summary>
public enum BraidSizeType
{
    Small = 0,
    Big = 1,
}
