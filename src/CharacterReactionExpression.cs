/// <summary>
/// Reaction expression sizes: Small at zero, the default, and Big at one.
/// </summary>
public enum CharacterReactionExpression
{
    Small = 0,
    Big = 1,
}
