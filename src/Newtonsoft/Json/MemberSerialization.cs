/*
 * Member serialization policy: OptOut at zero, the default, or OptIn.
 */
namespace Newtonsoft.Json
{
    public enum MemberSerialization
    {
        OptOut,
        OptIn
    }
}
