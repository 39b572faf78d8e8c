/// <summary>
/// Kinds of accessory sound events: take, place, throw, in and out.
/// </summary>
public enum AccessorySoundEventType
{
    Take = 0,
    Place = 1,
    Throw = 2,
    In = 3,
    Out = 4,
}
