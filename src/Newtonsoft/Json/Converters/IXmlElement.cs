/*
 * XML element node that can set attribute nodes and resolve a namespace URI's prefix.
 */
namespace Newtonsoft.Json.Converters
{
    internal interface IXmlElement : IXmlNode
    {
        void SetAttributeNode(IXmlNode attribute);
        string GetPrefixOfNamespace(string namespaceURI);
    }
}
