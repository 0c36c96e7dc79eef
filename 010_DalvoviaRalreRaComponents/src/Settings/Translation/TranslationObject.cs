using System.Xml.Linq;

namespace Dalvovia.RalreRa.Components.Settings.Translation
{
    /// <summary>
    /// Define the translations configuration for IshXml types
    /// </summary>
    public class TranslationObject
    {
        internal const string ElementName = "translationobject";

        /// <summary>
        /// Contains the xml of the translationobject element
        /// </summary>
        public XElement Xml { get; }

        /// <summary>
        /// Copy from source element in the translationobject element in the translation configuration xml
        /// </summary>
        public CopyFromSource CopyFromSource { get; private set; }

        /// <summary>
        /// Constructor of the translationobject element
        /// </summary>
        public TranslationObject(XElement xml)
        {
            Xml = xml;

            // Only the first copyfromsource child is read.
            XElement copyFromSourceElement = Xml.Element(CopyFromSource.ElementName);
            CopyFromSource = new CopyFromSource(copyFromSourceElement);
        }
    }
}
