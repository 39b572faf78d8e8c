/*
 * Null-value handling: Include at zero, the default, or Ignore.
 */
namespace Newtonsoft.Json
{
    public enum NullValueHandling
    {
        Include,
        Ignore
    }
}
