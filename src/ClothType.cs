/// <summary>
/// Four clothing kinds, sweater, jacket, dress and T-shirt, numbered zero to three.
/// </summary>
public enum ClothType
{
    Sweater = 0,
    Jacket = 1,
    Dress = 2,
    Tshirt = 3,
}
