/// <summary>
/// Three character emotion types, typeA through typeC, numbered zero to two.
/// </summary>
public enum CharacterEmotionType
{
    typeA = 0,
    typeB = 1,
    typeC = 2,
}
