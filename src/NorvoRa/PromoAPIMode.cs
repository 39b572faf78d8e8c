/*
 * Promo API modes: Unknown at zero, then Local, Debug and Release.
 */
namespace NorvoRa
{
    public enum PromoAPIMode
    {
        Unknown = 0,
        Local,
        Debug,
        Release
    }
}
