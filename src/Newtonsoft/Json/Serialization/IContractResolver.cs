/*
 * Contract resolution interface that maps a System.Type to its JsonContract.
 */
using System;

namespace Newtonsoft.Json.Serialization
{
    public interface IContractResolver
    {
        JsonContract ResolveContract(Type type);
    }
}
