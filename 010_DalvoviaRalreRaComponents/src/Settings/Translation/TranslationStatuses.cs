using System.Collections.Generic;
using System.Xml.Linq;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration.Setup.LOV;

namespace Dalvovia.RalreRa.Components.Settings.Translation
{
    /// <summary>
    /// The translationstatuses element is the configuration container for status elements.
    /// </summary>
    public class TranslationStatuses
    {
        internal const string ElementName = "translationstatuses";

        /// <summary>
        /// Contains the xml of the translationstatuses element
        /// </summary>
        public XElement Xml { get; }

        private List<TranslationStatus> Statuses { get; set; }

        /// <summary>
        /// Initializes the xml
        /// </summary>
        public TranslationStatuses(XElement xml)
        {
            Xml = xml;
            Statuses = new List<TranslationStatus>();
            // A null element gives an empty group.
            if (xml != null)
            {
                // Every child element is treated as a status, whatever its name.
                foreach (XElement element in Xml.Elements())
                {
                    Statuses.Add(new TranslationStatus(element));
                }
            }
        }

        internal bool IsUsed(
            LOVDefinition lovDefinition, LovValue lovValue)
        {
            if (!lovDefinition.Element.Equals("DSTATUS", System.StringComparison.OrdinalIgnoreCase)) return false;
            foreach (TranslationStatus translationStatus in Statuses)
            {
                // Case-insensitive match against the list value's element name.
                if (translationStatus.Reference.Equals(lovValue.Element, System.StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an enumator of the status objects in this translationstatuses element
        /// </summary>
        public IEnumerator<TranslationStatus> GetEnumerator()
        {
          // Providing GetEnumerator lets foreach work over this type without it implementing
          // IEnumerable.
          return Statuses.GetEnumerator();
        }
    }
}
