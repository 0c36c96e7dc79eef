/*
 * Holds the sourceref of one queryenhance element, or null when that attribute is absent.
 */
using System.Xml.Linq;

namespace Dalvovia.RalreRa.Components.Settings.Extension
{
    public class QueryEnhance
    {
        internal const string ElementName = "queryenhance";
        internal const string SourceRefAttribute = "sourceref";
        public string SourceRef { get; private set; }
        public QueryEnhance(XElement xml) {
            SourceRef = xml.Attribute(SourceRefAttribute)?.Value;
        }
    }
}
