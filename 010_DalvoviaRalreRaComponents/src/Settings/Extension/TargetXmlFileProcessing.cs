/*
 * Holds the sourceref attribute of one targetxmlfileprocessing element, which is null when the
 * attribute is missing; nothing else is read from the element.
 */
using System.Xml.Linq;

namespace Dalvovia.RalreRa.Components.Settings.Extension
{
    public class TargetXmlFileProcessing
    {
        internal const string ElementName = "targetxmlfileprocessing";
        internal const string SourceRefAttribute = "sourceref";

        public string SourceRef { get; private set; }

        // Constructors
        public TargetXmlFileProcessing(XElement xml) {
            SourceRef = xml.Attribute(SourceRefAttribute)?.Value;
        }
    }
}
