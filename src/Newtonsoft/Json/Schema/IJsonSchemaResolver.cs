/*
 * Schema lookup contract: it lists loaded schemas and finds one by reference string or by Uri.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Schema
{
    internal interface IJsonSchemaResolver
    {
        IList<JsonSchema> LoadedSchemas { get; }

        JsonSchema GetSchema(string reference);
        JsonSchema GetSchema(Uri uri);
    }
}
