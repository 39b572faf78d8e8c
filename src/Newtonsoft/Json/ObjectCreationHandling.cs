/*
 * Object creation choices: Auto at zero, Reuse at one, Replace at two.
 */
namespace Newtonsoft.Json
{
    public enum ObjectCreationHandling
    {
        Auto = 0,
        Reuse = 1,
        Replace = 2
    }
}
