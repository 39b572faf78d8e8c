/*
 * Flags for default-value handling; IgnoreAndPopulate is 3, the union of Ignore and Populate.
 */
using System;

namespace Newtonsoft.Json
{
    [Flags]
    public enum DefaultValueHandling
    {
        Include = 0,
        Ignore = 1,
        Populate = 2,
        IgnoreAndPopulate = 3
    }
}
