/*
 * Builds the sources container, keyed by each source element's id, from the given element, and
 * adds nothing when the element is null.
 */
using System.Xml.Linq;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.Settings.Extension
{
    public class Sources : ContainerElement<Source>
    {
        internal const string ElementName = "sources";

        public Sources(XElement xml) : base(xml) {
            if (xml == null) return;
            foreach (XElement sXml in xml.Elements("source")) {
                Source value = new Source(sXml);
                // Two sources with the same id stop parsing with an XML parse error.
                if (ContainsKey(value.Id))
                    throw new XMLParseErrorException("Extension Configuration XML", "Duplicate source element '" + value.Id + "'");
                Add(value.Id, value);
            }
        }
    }
}
