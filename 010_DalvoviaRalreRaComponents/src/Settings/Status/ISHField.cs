/*
 * Reads one ISHField XML element of a status configuration for the base ISHField class: the field
 * name comes from its ref attribute, the value and operator from their attributes.
 */
using System.Xml.Linq;

namespace Dalvovia.RalreRa.Components.Settings.Status
{
    public class ISHField : Settings.Base.ISHField
    {
        internal const string ElementName = "ISHField";
        internal const string ReferenceAttribute = "ref";
        internal const string OperatorAttribute = "operator";
        internal const string ValueAttribute = "value";

        public ISHField(XElement xml)
            : base(xml)
        {
        }

        protected override string GetName()
        {
            // Null when the element has no ref attribute.
            return Xml.Attribute(ReferenceAttribute)?.Value;
        }

        protected override string GetValue()
        {
            XAttribute value = Xml.Attribute(ValueAttribute);
            if (value == null)
            {
                // A missing value attribute reads as an empty string, not null; GetOperator does
                // the same.
                return string.Empty;
            }
            return value.Value;
        }

        protected override void SetValue(string value)
        {
            // Null or empty input is ignored, so the existing value stays.
            if (!string.IsNullOrEmpty(value))
            {
                Xml.Attribute(ValueAttribute).Value = value;
            }
        }

        protected override string GetOperator()
        {
            XAttribute op = Xml.Attribute(OperatorAttribute);
            if (op == null)
            {
                return string.Empty;
            }
            return op.Value;
        }
    }
}
