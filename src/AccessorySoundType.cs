/// <summary>
/// Accessory sound families: small metallic, hat, glasses and clothing sounds.
/// </summary>
public enum AccessorySoundType
{
    SmallMetallicSounds = 0,
    HatSounds = 1,
    GlassesSounds = 2,
    ClothingSounds = 3,
}
