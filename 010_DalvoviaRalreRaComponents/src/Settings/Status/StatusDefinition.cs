/*
 * Wraps one Status XML element that holds a status list value in its Elm and value attributes,
 * plus a status type fixed at construction. It is made either from existing XML or from a
 * LovValue, whose Element and Value become those two attributes.
 */
using System.Xml.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Components.LovObjects;

namespace Dalvovia.RalreRa.Components.Settings.Status
{
    public class StatusDefinition
    {
        internal const string ElementAttribute = "Elm";
        internal const string ValueAttribute = "value";
        internal const string ElementName = "Status";

        public XElement Xml { get; }

        public string Element => Xml.Attribute(ElementAttribute)?.Value;

        public string Value
        {
            get { return Xml.Attribute(ValueAttribute)?.Value; }
            // SetAttributeValue adds the attribute if missing; a null value removes it.
            internal set { Xml.SetAttributeValue(ValueAttribute, value); }
        }

        public StatusType StatusType { get; private set; }

        public StatusDefinition(XElement xml, StatusType statusType)
        {
            Xml = xml;
            StatusType = statusType;
        }

        public StatusDefinition(LovValue status, StatusType statusType)
        {
            Xml = new XElement(ElementName, new XAttribute(ElementAttribute, status.Element), new XAttribute(ValueAttribute, status.Value));
            StatusType = statusType;
        }

        public override string ToString()
        {
            return Xml.ToString();
        }
    }
}
