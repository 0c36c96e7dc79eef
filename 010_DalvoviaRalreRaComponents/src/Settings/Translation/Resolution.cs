using System.Xml.Linq;

namespace Dalvovia.RalreRa.Components.Settings.Translation
{
    /// <summary>
    /// Resolution element in the Parameter element
    /// </summary>
    public class Resolution
    {
        internal const string ElementName = "resolution";

        internal const string IshValueTypeAttribute = "ishvaluetype";

        /// <summary>
        /// Contains the xml of the parameter element
        /// </summary>
        public XElement Xml { get; }

        /// <summary>
        /// IshValueType, element or value
        /// </summary>
        public string IshValueType
        {
            // Anything other than exactly "element" is treated as "value", including a missing
            // attribute or a different letter case.
            get
            {
                var attribute = Xml.Attribute(IshValueTypeAttribute);
                if (attribute == null)
                    return "value";
                var ishValueType = attribute.Value;
                if (ishValueType != "element")
                    return "value";
                return ishValueType;
            }
        }

        /// <summary>
        /// Value
        /// </summary>
        public string Value
        {
            // Text content of the element. Setting it replaces all child content.
            get
            {
                return Xml.Value;
            }
            set { Xml.Value = value; }
        }

        /// <summary>
        /// Resolution element in the Parameter element
        /// </summary>
        public Resolution(XElement xml)
        {
            Xml = xml;
        }

        /// <summary>
        /// Returns the string with the xml of the Resolution element
        /// </summary>
        public override string ToString()
        {
            return Xml.ToString();
        }
    }
}
