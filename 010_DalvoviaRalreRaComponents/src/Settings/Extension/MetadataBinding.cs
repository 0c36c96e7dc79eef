/*
 * Reads one metadatabinding element into the name of the field it binds, the id of the source it
 * refers to, and a smart-taggable flag.
 */
using System.Xml.Linq;

namespace Dalvovia.RalreRa.Components.Settings.Extension
{
    public class MetadataBinding
    {
        internal const string ElementName = "metadatabinding";
        internal const string IshFieldNameAttribute = "ishfieldname";
        internal const string SourceRefAttribute = "sourceref";
        internal const string IsSmartTaggableAttribute = "issmarttaggable";

        public string IshFieldName { get; private set; }
        public string SourceRef { get; private set; }
        public bool IsSmartTaggable { get; }

        public MetadataBinding(XElement xml) {
            IshFieldName = xml.Attribute(IshFieldNameAttribute)?.Value;
            SourceRef = xml.Attribute(SourceRefAttribute)?.Value;
            // A missing or unparsable attribute leaves the flag false; bool.TryParse accepts true
            // or false in any letter case.
            bool.TryParse(xml.Attribute(IsSmartTaggableAttribute)?.Value, out var issmarttaggable);
            IsSmartTaggable = issmarttaggable;
        }
    }
}
