/*
 * Source position contract: line number, line position, and whether that information exists.
 */
namespace Newtonsoft.Json
{
    public interface IJsonLineInfo
    {
        bool HasLineInfo();

        int LineNumber { get; }
        int LinePosition { get; }
    }
}
