/*
 * Non-generic dictionary wrapper that also exposes the dictionary it wraps.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
    internal interface IWrappedDictionary : IEnumerable, ICollection, IDictionary
    {
        object UnderlyingDictionary { get; }
    }
}
