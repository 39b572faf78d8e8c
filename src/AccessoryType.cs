/// <summary>
/// Accessory categories numbered zero to six, such as hats, glasses and earrings.
/// </summary>
public enum AccessoryType
{
    Hat = 0,
    Glasses = 1,
    Other = 2,
    Clothing = 3,
    Necklace = 4,
    Earring = 5,
    HeadDecoration = 6,
}
