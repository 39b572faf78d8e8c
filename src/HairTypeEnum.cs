/// <summary>
/// Five hair types, from Straight at zero to Braid at four.
/// </summary>
public enum HairTypeEnum
{
    Straight = 0,
    Wavy = 1,
    Curly = 2,
    Afro = 3,
    Braid = 4,
}
