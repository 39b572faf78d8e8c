/*
 * Undefined schema id choices: None, UseTypeName or UseAssemblyQualifiedName, numbered zero to
 * two.
 */
namespace Newtonsoft.Json.Schema
{
    public enum UndefinedSchemaIdHandling
    {
        None,
        UseTypeName,
        UseAssemblyQualifiedName
    }
}
