using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.MetadataBinding
{
    /// <summary>
    /// The labels resolved per field, written as an ishfieldtags element.
    /// </summary>
    public class IshResolveIdsResult
    {
        public List<IshFieldTagResult> List { get; } = new List<IshFieldTagResult>();

        /// <summary>
        /// Adds the tags the handler resolved for the field
        /// </summary>
        public void Add(string fieldName, IResolveIdsResult resolveIdsResult)
        {
            var entry = new IshFieldTagResult(fieldName, null);
            if (resolveIdsResult?.Tags != null) entry.Tags.AddRange(resolveIdsResult.Tags);
            List.Add(entry);
        }

        /// <summary>
        /// Records that resolving the ids of the field failed
        /// </summary>
        public void Add(string fieldName, DalvoviaException exception)
        {
            var entry = new IshFieldTagResult(fieldName, null);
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
