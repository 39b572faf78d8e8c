/*
 * Analytics modes: Unknown at zero, then Debug and Release.
 */
namespace NorvoRa
{
    public enum AnalyticsMode
    {
        Unknown = 0,
        Debug,
        Release
    }
}
