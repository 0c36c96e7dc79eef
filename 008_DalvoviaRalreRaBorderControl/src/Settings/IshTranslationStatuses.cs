/*
 * Maps each translation status type to one list-of-values entry and renders the map as XML for
 * debugging.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components;

namespace Dalvovia.RalreRa.BorderControl.Settings
{
    public class IshTranslationStatuses
    {
        private Dictionary<TranslationStatusType, IshLovValue> _translationStatuses;

        public IshTranslationStatuses()
        {
            _translationStatuses = new Dictionary<TranslationStatusType, IshLovValue>();
        }
        public void Add(TranslationStatusType type, IshLovValue status)
        {
            // The first status added for a type wins. Later Add calls for the same type are
            // ignored without error, whereas a plain Dictionary.Add would throw.
            if (!_translationStatuses.ContainsKey(type))
            {
                _translationStatuses.Add(type, status);
            }
        }
        public bool TryGetValue(TranslationStatusType type, out IshLovValue status)
        {
            // Returns false with a default status when the type was never added.
            return _translationStatuses.TryGetValue(type, out status);
        }

        /// <summary>
        /// Debugging purposes only
        /// </summary>
        public override string ToString()
        {
            using (var xmlwriter = new IshXmlWriter(false))
            {
                xmlwriter.WriteStartElement("translationstatuses");
                // Each entry becomes a status element with the type attribute and the entry's
                // element as ishref; IshLovValue appends its label and description inside it.
                foreach (KeyValuePair<TranslationStatusType, IshLovValue> pair in _translationStatuses)
                {
                    xmlwriter.WriteStartElement("status");
                    xmlwriter.WriteAttributeString("type", pair.Key.ToTranslationStatusTypeAttribute());
                    IshLovValue value = pair.Value;
                    xmlwriter.WriteAttributeString("ishref", value.Element);
                    value.AppendLabel(xmlwriter);
                    value.AppendDescription(xmlwriter);
                    xmlwriter.WriteEndElement();
                }
                xmlwriter.WriteEndElement();
                return xmlwriter.ToString();
            }
        }
    }
}
