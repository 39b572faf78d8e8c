/// <summary>
/// Root scatter kinds: RandomSeed at zero, the default, and EvenOdd at one.
/// </summary>
public enum RootScatterType
{
    RandomSeed = 0,
    EvenOdd = 1,
}
