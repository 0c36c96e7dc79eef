/*
 * Carries the tag structure one handler returned for a field and writes it as an ishtagstructure
 * element holding a tags list, a relations list and any messages. The constructor turns the
 * ISHLevel into its attribute text once, copies the tags and relations, and wraps each handler
 * message in a LogEntry. ToString runs GetXml on a new IshXmlWriter and returns the text.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;

namespace Dalvovia.RalreRa.BorderControl.MetadataBinding
{
    /// <summary>
    /// The tag structure (tags and the relations between them) of one field, written as an
    /// ishtagstructure element.
    /// </summary>
    public class IshRetrieveTagStructureResult
    {
        public string IshFieldName { get; }
        public string IshFieldLevel { get; }
        public List<IStructureTag> Tags { get; } = new List<IStructureTag>();
        public List<ITagRelation> Relations { get; } = new List<ITagRelation>();
        public List<LogEntry> Messages { get; } = new List<LogEntry>();

        /// <summary>
        /// A null result, or null Tags, Relations or Messages on it, leaves the matching list empty
        /// instead of failing. A handler that returns nothing therefore still produces empty tags
        /// and relations elements.
        /// </summary>
        public IshRetrieveTagStructureResult(string fieldName, ISHLevel fieldLevel, IRetrieveTagStructureResult retrieveTagStructureResult)
        {
            IshFieldName = fieldName;
            IshFieldLevel = Dalvovia.RalreRa.Configuration.Enumerations.GetISHLevelAttribute(fieldLevel);
            if (retrieveTagStructureResult?.Tags != null) Tags.AddRange(retrieveTagStructureResult.Tags);
            if (retrieveTagStructureResult?.Relations != null) Relations.AddRange(retrieveTagStructureResult.Relations);
            if (retrieveTagStructureResult?.Messages != null)
            {
                foreach (IMessage message in retrieveTagStructureResult.Messages)
                {
                    Messages.Add(new LogEntry(message));
                }
            }
        }

        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishtagstructure");
            xmlWriter.WriteAttributeString("name", IshFieldName);
            // Unlike IshFieldTagResult, this class writes the level attribute without checking it.
            xmlWriter.WriteAttributeString("level", IshFieldLevel);
            xmlWriter.WriteStartElement("tags");
            foreach (IStructureTag tag in Tags)
            {
                xmlWriter.WriteStartElement("tag");
                xmlWriter.WriteAttributeString("id", tag.Id ?? string.Empty);
                if (tag.Label != null) xmlWriter.WriteAttributeString("label", tag.Label);
                if (tag.Description != null) xmlWriter.WriteAttributeString("description", tag.Description);
                // isselectable is always present as the literal text true or false. label and
                // description are left out when null.
                xmlWriter.WriteAttributeString("isselectable", tag.IsSelectable ? "true" : "false");
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("relations");
            foreach (ITagRelation relation in Relations)
            {
                xmlWriter.WriteStartElement("relation");
                // Each relation joins two tags by id. Null ends become empty strings, so both
                // attributes are always present.
                xmlWriter.WriteAttributeString("fromid", relation.FromId ?? string.Empty);
                xmlWriter.WriteAttributeString("toid", relation.ToId ?? string.Empty);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            // Messages follow the tags and relations elements and use the shared writer, so they
            // are numbered from 1 and left out when there are none.
            IshFieldTagResult.WriteMessages(ref xmlWriter, Messages);
            xmlWriter.WriteEndElement();
        }

        public override string ToString()
        {
            // Builds the complete element in a new writer, closes the writer, then returns its
            // text.
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }
    }
}
