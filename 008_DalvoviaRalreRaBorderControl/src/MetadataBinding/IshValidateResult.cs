/*
 * Gathers the validation messages handlers returned per field and writes them under
 * ishfieldtagvalidations. Each Add call produces one ishfield element, and each message sits in
 * its own validation element carrying the tag id it concerns.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;

namespace Dalvovia.RalreRa.BorderControl.MetadataBinding
{
    /// <summary>
    /// The validation messages per field, written as an ishfieldtagvalidations element; each
    /// message is keyed by the value (tag id) it is about.
    /// </summary>
    public class IshValidateResult
    {
        /// <summary>
        /// Entries keep the order of the Add calls, so a field added twice appears as two ishfield
        /// elements.
        /// </summary>
        private readonly List<Entry> _entries = new List<Entry>();

        private class Entry
        {
            public string FieldName;
            public string FieldLevel;
            /// <summary>
            /// A list of pairs keeps the order in which the handler's messages were enumerated and
            /// allows several messages under the same id.
            /// </summary>
            public List<KeyValuePair<string, LogEntry>> Messages = new List<KeyValuePair<string, LogEntry>>();
        }

        /// <summary>
        /// Adds the messages the handler gave for the field
        /// </summary>
        public void Add(string fieldName, string fieldLevel, IValidateResult validateResult)
        {
            var entry = new Entry { FieldName = fieldName, FieldLevel = fieldLevel };
            // A null result or null Messages still records the field, giving an ishfield element
            // with no validation children.
            if (validateResult?.Messages != null)
            {
                foreach (KeyValuePair<string, IMessage> message in validateResult.Messages)
                {
                    entry.Messages.Add(new KeyValuePair<string, LogEntry>(message.Key, new LogEntry(message.Value)));
                }
            }
            _entries.Add(entry);
        }

        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishfieldtagvalidations");
            foreach (Entry entry in _entries)
            {
                xmlWriter.WriteStartElement("ishfield");
                xmlWriter.WriteAttributeString("name", entry.FieldName);
                xmlWriter.WriteAttributeString("level", entry.FieldLevel);
                // Numbering restarts at 1 for each field: two messages on one field get 1 and 2,
                // and the first message of the next field gets 1 again.
                long sequenceNumber = 0;
                foreach (KeyValuePair<string, LogEntry> message in entry.Messages)
                {
                    xmlWriter.WriteStartElement("validation");
                    // A null key is written as an empty id. The LogEntry then writes itself inside
                    // the validation element.
                    xmlWriter.WriteAttributeString("id", message.Key ?? string.Empty);
                    message.Value.GetXml(ref xmlWriter, ++sequenceNumber);
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }

        public override string ToString()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }
    }
}
