/*
 * Models one InitialStates element: the user role it applies to and the statuses that role may
 * start from, each keyed by its ref. It is built either by parsing existing XML, where each Status
 * child's Cardtype conditions become card type elements, or empty for a new user role, where only
 * the userrole attribute is written. Reads and writes of the role go straight to the XML
 * attribute.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.Settings.Status
{
    public class InitialStatus
    {
        internal const string ElementName = "InitialStates";
        internal const string UserRoleAttribute = "userrole";

        private const string StatusElementName = "Status";
        private const string StatusReferenceAttribute = "ref";
        private const string MetaDataConditionElementName = "MetaDataCondition";
        private const string CardTypeElementName = "Cardtype";
        private const string CardTypeValueAttribute = "value";

        public XElement Xml { get; }

        public string UserRole
        {
            get
            {
                XAttribute userRole = Xml.Attribute(UserRoleAttribute);
                // A missing userrole attribute reads as an empty string.
                if (userRole != null)
                {
                    return userRole.Value;
                }
                return string.Empty;
            }
            internal set
            {
                // Null or empty values are ignored, so the old role name stays in the XML.
                if (!string.IsNullOrEmpty(value))
                {
                    Xml.SetAttributeValue(UserRoleAttribute, value);
                }
            }
        }

        public Dictionary<string, ToStatus> Statuses { get; }

        public InitialStatus(XElement xml)
        {
            Xml = xml;
            Statuses = new Dictionary<string, ToStatus>();
            foreach (XElement status in xml.Elements(StatusElementName))
            {
                string reference = status.Attribute(StatusReferenceAttribute)?.Value;

                // Status elements without a ref attribute are skipped.
                if (reference != null)
                {
                    UniqueList<CardTypeElement> cardTypeElements = new UniqueList<CardTypeElement>();

                    foreach (XElement cardTypeElementXml in status.Element(MetaDataConditionElementName).Elements(CardTypeElementName))
                    {
                        string name = cardTypeElementXml.Attribute(CardTypeValueAttribute)?.Value;
                        CardTypeElement cardTypeElement = Dalvovia.RalreRa.Configuration.Enumerations.ToCardTypeElement(name);
                        // Any Cardtype value that ToCardTypeElement maps to None aborts parsing
                        // with a parse error naming that value.
                        if (cardTypeElement == CardTypeElement.None)
                        {
                            throw new XMLParseErrorException("Status Configuration XML", $"Cardtype with value '{name}' is invalid");
                        }
                        cardTypeElements.Add(cardTypeElement);
                    }

                    // Each target status starts with no ISHField conditions, and a repeated ref
                    // makes Dictionary.Add throw.
                    Statuses.Add(reference, new ToStatus(reference, cardTypeElements, new List<ISHField>()));
                }
            }
        }

        public InitialStatus(LovValue userRole)
        {
            Xml = new XElement(ElementName, new XAttribute(UserRoleAttribute, userRole.Value));
            Statuses = new Dictionary<string, ToStatus>();
        }

        public bool Contains(LovValue status)
        {
            // Matches the list value's Element against the ref keys of Statuses.
            return Statuses.ContainsKey(status.Element);
        }

        public override string ToString()
        {
            return Xml.ToString();
        }
    }
}
