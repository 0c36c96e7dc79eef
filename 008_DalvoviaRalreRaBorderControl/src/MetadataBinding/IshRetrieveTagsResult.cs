/*
 * Wraps one IshFieldTagResult for a retrieve-tags call, built from the field name, the ISHLevel
 * turned into attribute text, and the handler's IRetrieveTagsResult. GetXml puts that single
 * ishfield inside its own ishfieldtags element, the same outer element the multi-field results
 * write.
 */
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;

namespace Dalvovia.RalreRa.BorderControl.MetadataBinding
{
    /// <summary>
    /// The tags a handler offers for one field, written as an ishfieldtags element with one
    /// ishfield.
    /// </summary>
    public class IshRetrieveTagsResult
    {
        public IshFieldTagResult Result { get; }

        public IshRetrieveTagsResult(string fieldName, ISHLevel fieldLevel, IRetrieveTagsResult retrieveTagsResult)
        {
            Result = new IshFieldTagResult(fieldName, Dalvovia.RalreRa.Configuration.Enumerations.GetISHLevelAttribute(fieldLevel));
            // A null result, or null tags or messages, leaves the lists empty. Each handler
            // message becomes a LogEntry, which IshFieldTagResult writes with a sequence number.
            if (retrieveTagsResult?.Tags != null) Result.Tags.AddRange(retrieveTagsResult.Tags);
            if (retrieveTagsResult?.Messages != null)
            {
                foreach (IMessage message in retrieveTagsResult.Messages)
                {
                    Result.Messages.Add(new LogEntry(message));
                }
            }
        }

        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishfieldtags");
            Result.GetXml(ref xmlWriter);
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
