using System.Collections.Generic;
using System.Xml.Linq;

namespace Dalvovia.RalreRa.Components.Settings.Translation
{
    /// <summary>
    /// Copy from source element in the translation configuration xml.
    /// </summary>
    public class CopyFromSource
    {
        internal const string ElementName = "copyfromsource";

        /// <summary>
        /// Contains the xml of the ishfields element
        /// </summary>
        public XElement Xml { get; }

        /// <summary>
        /// List of TranslationIshField objects
        /// </summary>
        public List<TranslationIshFields> IshFields { get; private set; }

        /// <summary>
        /// Copy from source element in the translation configuration xml.
        /// </summary>
        public CopyFromSource(XElement xml)
        {
            // Each ishfields child becomes one entry, in document order. Other children are
            // ignored, and the list is empty when there are none. Xml must not be null, since
            // Elements is called on it.
            Xml = xml;
            IshFields = new List<TranslationIshFields>();
            foreach (XElement element in Xml.Elements(TranslationIshFields.ElementName))
            {
                TranslationIshFields ishFields = new TranslationIshFields(element);
                IshFields.Add(ishFields);
            }
        }

        /// <summary>
        /// Returns the string representation of the Xml.
        /// </summary>
        public override string ToString()
        {
            return this.Xml.ToString();
        }
    }
}
