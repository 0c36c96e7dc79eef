using System.Xml.Linq;

namespace Dalvovia.RalreRa.Components.Settings.Translation
{
    /// <summary>
    /// Represents a status element in the translationstatuses element
    /// </summary>
    public class TranslationStatus
    {
        internal const string TypeAttribute = "type";
        internal const string IshRefAttribute = "ishref";

        /// <summary>
        /// Xml of the status element
        /// </summary>
        public XElement Xml { get; }

        /// <summary>
        /// Initializes the xml
        /// </summary>
        public TranslationStatus(XElement xml)
        {
            Xml = xml;
        }

        /// <summary>
        /// The type attribute of the status element
        /// </summary>
        public string Type
        {
            get
            {
                var attribute = Xml.Attribute(TypeAttribute);
                return attribute?.Value;
            }
        }

        /// <summary>
        /// The translation library translation status type
        /// </summary>
        public TranslationStatusType TranslationStatusType
        {
            get
            {
                // The type string is converted again on every read.
                return Enumerations.ToTranslationStatusType(Type);
            }
        }

        /// <summary>
        /// The reference of the status
        /// </summary>
        public string Reference
        {
            get
            {
                // Null when the ishref attribute is absent.
                var attribute = Xml.Attribute(IshRefAttribute);
                return attribute?.Value;
            }
        }

        /// <summary>
        /// Returns the string representation of the Xml of the status element.
        /// </summary>
        public override string ToString()
        {
            return this.Xml.ToString();
        }
    }
}
