using System.Xml.Linq;

namespace Dalvovia.RalreRa.Components.Settings.Translation
{
    /// <summary>
    /// Languages are not alway translated into their direct ancestors.
    /// Going from NL to EN-US might require a translation towards the ancestor(s) of EN-US first.
    /// This is type describes how languages should be linked together.
    /// </summary>
    public class LanguagePath
    {
        internal const string ElementName = "languagepath";

        internal const string FromAttributeName = "from";
        internal const string ToAttributeName = "to";

        /// <summary>
        /// Contains the xml of the parameter element
        /// </summary>
        public XElement Xml { get; }

        /// <summary>
        /// Source language
        /// </summary>
        public string From
        {
            // Returns null when the attribute is absent.
            get
            {
                var attribute = Xml.Attribute(FromAttributeName);
                return attribute?.Value;
            }
            set
            {
                // The attribute must already exist; this renames the value in place and does not
                // add a missing attribute. The change goes straight into the shared XML tree.
                Xml.Attribute(FromAttributeName).Value = value;
            }
        }

        /// <summary>
        /// Target or Destination Language.
        /// </summary>
        public string To
        {
            get
            {
                var attribute = Xml.Attribute(ToAttributeName);
                return attribute?.Value;
            }
            set
            {
                Xml.Attribute(ToAttributeName).Value = value;
            }
        }

        /// <summary>
        /// Languages are not always translated into their direct ancestors.
        /// Going from NL to EN-US might require a translation towards the ancestor(s) of EN-US first.
        /// This is type describes are languages should be linked together.
        /// </summary>
        public LanguagePath(XElement xml)
        {
            // Wraps the element without copying it, so edits through From and To change the owning
            // document.
            Xml = xml;
        }

        /// <summary>
        /// Returns the string representation of the Xml of this languagepath element.
        /// </summary>
        public override string ToString()
        {
            return this.Xml.ToString();
        }
    }
}
