/*
 * Holds one field's name, optional level, tags and log messages, and writes them as one ishfield
 * element. GetXml writes the attributes, then each tag through WriteTag, then the messages block
 * through WriteMessages. IshRetrieveTagStructureResult also uses WriteMessages, so messages are
 * written the same way there.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;

namespace Dalvovia.RalreRa.BorderControl.MetadataBinding
{
    /// <summary>
    /// The tags and messages a handler gave back for one field, written as an ishfield element
    /// with tag children followed by the log entries.
    /// </summary>
    public class IshFieldTagResult
    {
        public string IshFieldName { get; }
        public string IshFieldLevel { get; }
        public List<ITag> Tags { get; } = new List<ITag>();
        public List<LogEntry> Messages { get; } = new List<LogEntry>();

        public IshFieldTagResult(string ishFieldName, string ishFieldLevel)
        {
            IshFieldName = ishFieldName;
            IshFieldLevel = ishFieldLevel;
        }

        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishfield");
            xmlWriter.WriteAttributeString("name", IshFieldName);
            // A null or empty level leaves out the level attribute. IshResolveIdsResult passes
            // null, so its entries carry only a name.
            if (!string.IsNullOrEmpty(IshFieldLevel))
            {
                xmlWriter.WriteAttributeString("level", IshFieldLevel);
            }
            foreach (ITag tag in Tags)
            {
                WriteTag(ref xmlWriter, tag);
            }
            WriteMessages(ref xmlWriter, Messages);
            xmlWriter.WriteEndElement();
        }

        internal static void WriteTag(ref IshXmlWriter xmlWriter, ITag tag)
        {
            xmlWriter.WriteStartElement("tag");
            // id is always written, as empty text when null. label, annotatedlabel and description
            // appear only when they are set.
            xmlWriter.WriteAttributeString("id", tag.Id ?? string.Empty);
            if (tag.Label != null) xmlWriter.WriteAttributeString("label", tag.Label);
            if (tag.AnnotatedLabel != null) xmlWriter.WriteAttributeString("annotatedlabel", tag.AnnotatedLabel);
            if (tag.Description != null) xmlWriter.WriteAttributeString("description", tag.Description);
            xmlWriter.WriteEndElement();
        }

        internal static void WriteMessages(ref IshXmlWriter xmlWriter, IList<LogEntry> messages)
        {
            // With no messages, no messages element is written at all. Sequence numbers start at 1
            // on each call, so three messages get 1, 2 and 3.
            if (messages.Count == 0) return;
            xmlWriter.WriteStartElement("messages");
            long sequenceNumber = 0;
            foreach (LogEntry message in messages)
            {
                message.GetXml(ref xmlWriter, ++sequenceNumber);
            }
            xmlWriter.WriteEndElement();
        }
    }
}
