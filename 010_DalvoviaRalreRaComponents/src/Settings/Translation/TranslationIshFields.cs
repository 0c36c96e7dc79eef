using System.Collections.Generic;
using System.Xml.Linq;

namespace Dalvovia.RalreRa.Components.Settings.Translation
{
    /// <summary>
    /// Ish fields is a collection of ish fields, this is the case in the translation configuration.
    /// </summary>
    public class TranslationIshFields
    {
        internal const string ElementName = "ishfields";
        private const string IshFieldElementName = "ishfield";

        /// <summary>
        /// Contains the xml of the ishfields element
        /// </summary>
        public XElement Xml { get; }

        /// <summary>
        /// List of TranslationIshField objects
        /// </summary>
        public List<TranslationIshField> Fields { get; }

        /// <summary>
        /// Ish fields is a collection of ish fields, this is the case in the translation configuration.
        /// </summary>
        public TranslationIshFields(XElement xml)
        {
            Xml = xml;
            Fields = new List<TranslationIshField>();
            // Only direct ishfield children are read, in document order.
            foreach (XElement element in Xml.Elements(IshFieldElementName))
            {
                Fields.Add(new TranslationIshField(element));
            }
        }

        /// <summary>
        /// Returns the string representation of the Xml.
        /// </summary>
        public override string ToString()
        {
            return Xml.ToString();
        }

    }
}
