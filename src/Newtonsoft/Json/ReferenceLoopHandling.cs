/*
 * Reference loop handling: Error at zero, the default, then Ignore or Serialize.
 */
namespace Newtonsoft.Json
{
    public enum ReferenceLoopHandling
    {
        Error,
        Ignore,
        Serialize
    }
}
