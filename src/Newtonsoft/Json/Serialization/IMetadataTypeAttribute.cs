/*
 * Internal interface for attributes that expose a metadata class Type.
 */
using System;

namespace Newtonsoft.Json.Serialization
{
    internal interface IMetadataTypeAttribute
    {
        Type MetadataClassType { get; }
    }
}
