/*
 * Non-generic list wrapper that also exposes its underlying list object.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
    internal interface IWrappedList : IEnumerable, IList, ICollection
    {
        object UnderlyingList { get; }
    }
}
