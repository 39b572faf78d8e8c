/*
 * Requiredness levels: Default at zero, AllowNull at one, and Always at two.
 */
namespace Newtonsoft.Json
{
    public enum Required
    {
        Default,
        AllowNull,
        Always
    }
}
