using System.Xml.Linq;
using Dalvovia.RalreRa.Components.Settings.Base;

namespace Dalvovia.RalreRa.Components.Settings.Translation
{
    /// <summary>
    /// ishfield element in the ishfields element in the translation configuration xml
    /// </summary>
    public class TranslationIshField : ISHField
    {
        internal const string NameAttribute = "name";

        /// <summary>
        /// ishfield element in the ishfields element in the translation configuration xml
        /// </summary>
        public TranslationIshField(XElement xml) : base(xml)
        {
        }

        /// <summary>
        /// Null when the name attribute is missing.
        /// </summary>
        protected override string GetName()
        {
            var attribute = Xml.Attribute(NameAttribute);
            return attribute?.Value;
        }

        protected override string GetValue()
        {
            return Xml.Value;
        }

        /// <summary>
        /// Null or empty values are ignored, so the existing text stays.
        /// </summary>
        protected override void SetValue(string value)
        {
            if (!string.IsNullOrEmpty(value))
                Xml.Value = value;
        }
    }
}
