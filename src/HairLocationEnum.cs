/// <summary>
/// Hair locations on a character: head, beard and mustache, numbered zero to two.
/// </summary>
public enum HairLocationEnum
{
    Head = 0,
    Beard = 1,
    Mustache = 2,
}
