/*
 * Collects the suggested tags from one or more handler results, plus per-field failures, into a
 * flat list of IshFieldTagResult entries. It then writes them all under one ishfieldtags element
 * in the order they were added.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.MetadataBinding
{
    /// <summary>
    /// The tags suggested per field, written as an ishfieldtags element.
    /// </summary>
    public class IshSmartTagResult
    {
        public List<IshFieldTagResult> List { get; } = new List<IshFieldTagResult>();

        /// <summary>
        /// Adds the field tags one handler suggested
        /// </summary>
        public void Add(ISmartTagResult smartTagResult)
        {
            // A null result or null FieldTags adds nothing. Each IFieldTag becomes its own entry,
            // so a field returned by two handlers appears twice.
            if (smartTagResult?.FieldTags == null) return;
            foreach (IFieldTag fieldTag in smartTagResult.FieldTags)
            {
                // The level text here comes from FieldLevel.ToString(), while the failure overload
                // stores the level string exactly as given.
                var entry = new IshFieldTagResult(fieldTag.FieldName, fieldTag.FieldLevel.ToString());
                if (fieldTag.Tags != null) entry.Tags.AddRange(fieldTag.Tags);
                List.Add(entry);
            }
        }

        /// <summary>
        /// Records that tagging the field failed
        /// </summary>
        public void Add(string fieldName, string fieldLevel, DalvoviaException exception)
        {
            // A failed field gets an entry with no tags and one error message, written in a
            // messages element with sequence number 1.
            var entry = new IshFieldTagResult(fieldName, fieldLevel);
            entry.Messages.Add(new LogEntry(LogType.error, exception));
            List.Add(entry);
        }

        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishfieldtags");
            foreach (IshFieldTagResult entry in List)
            {
                entry.GetXml(ref xmlWriter);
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
