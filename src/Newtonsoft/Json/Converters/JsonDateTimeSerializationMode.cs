/*
 * Date-time serialization modes: Local, Utc, Unspecified and RoundtripKind, numbered zero to
 * three.
 */
namespace Newtonsoft.Json.Converters
{
    public enum JsonDateTimeSerializationMode
    {
        Local,
        Utc,
        Unspecified,
        RoundtripKind,
    }
}
