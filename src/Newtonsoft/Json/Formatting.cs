/*
 * JSON output formatting: None at zero, the default, or Indented.
 */
namespace Newtonsoft.Json
{
    public enum Formatting
    {
        None,
        Indented
    }
}
