/*
 * Resolved mapping for one property, built from a card field or an XPath attribute.
 */
namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    internal class Mapping
    {
        public string ElementXPath { get; set; }
        public string AttributeName { get; set; }
        public bool AsXml { get; set; }
        public bool IsCollection { get; set; }
    }
}
