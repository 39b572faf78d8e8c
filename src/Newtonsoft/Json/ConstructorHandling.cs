/*
 * Constructor choices: Default at zero, or AllowNonPublicDefaultConstructor at one.
 */
namespace Newtonsoft.Json
{
    public enum ConstructorHandling
    {
        Default,
        AllowNonPublicDefaultConstructor
    }
}
