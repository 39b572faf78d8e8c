/*
 * Missing-member handling: Ignore at zero, the default, or Error.
 */
namespace Newtonsoft.Json
{
    public enum MissingMemberHandling
    {
        Ignore,
        Error
    }
}
