/*
 * Builds log entries from three sources (a thrown DalvoviaException, a plugin IMessage, or an XML
 * log element) and writes them back out as XML. Each constructor fills the same public properties,
 * including the list of related-info objects that point at the content the entry concerns. GetXml
 * writes the element shape that the XElement constructor reads: the element name is the type,
 * attributes hold resource and number, and child nodes hold descriptions, params and related info.
 * WriteTo and ToString both serialize through GetXml into an in-memory IshXmlWriter. The XElement
 * reader and the IMessage reader choose related-info subtypes by different rules.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Plugins.SDK;
using MessageRelatedInfo = Dalvovia.RalreRa.Plugins.SDK.MessageRelatedInfo;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;
using Dalvovia.Utilities.Common.Helpers;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// Unit of logging information
    /// </summary>
    public class LogEntry
    {
        public LogType Type { get; }
        public string ResourceId { get; }
        public string ResourceLib { get; }
        public int Number { get; }
        public string Description { get; }
        public string BaseDescription { get; }
        public Dictionary<string, string> Parameters { get; }
        public List<Utilities.Common.Exceptions.RelatedInfo.Base.BaseRelatedInfo> RelatedInfo { get; set; }

        #region Constructors

        /// <summary>
        /// Copies identity and error number from the exception, sets ResourceLib to a fixed value,
        /// and takes Parameters and RelatedInfo as the same objects the exception's properties
        /// return.
        /// </summary>
        public LogEntry(LogType type, DalvoviaException dalvoviaException)
        {
            Type = type;
            ResourceId = dalvoviaException.ResourceId.ToString();
            ResourceLib = "isAuthor";
            Number = dalvoviaException.ErrorNumber;
            // A localized description is looked up only when a user is set up, because the user's
            // language is needed; any failure of the lookup falls back to the exception's own
            // message.
            if (Authorization.Current.IsUserInitialized)
            {
                try
                {
                    Description = ProjectConfiguration.Current.GetErrorDescription(
                        Authorization.Current.UserLanguage, dalvoviaException);
                }
                catch
                {
                    Description = dalvoviaException.Message;
                }
            }
            else
            {
                Description = dalvoviaException.Message;
            }

            // BaseDescription keeps the localized or plain message unless there is an inner
            // exception, whose message then takes its place.
            BaseDescription = Description;
            if (dalvoviaException.InnerException != null)
            {
                BaseDescription = dalvoviaException.InnerException.Message;
            }

            Parameters = dalvoviaException.Parameters;
            RelatedInfo = dalvoviaException.RelatedInfo;
        }

        /// <summary>
        /// Builds an entry from a plugin message, filling in placeholders in the description from
        /// the message's parameters and turning its related-info data into related-info objects.
        /// </summary>
        public LogEntry(IMessage message)
        {
            switch (message.Level)
            {
                case MessageLevel.Error:
                    Type = LogType.error;
                    break;
                case MessageLevel.Warning:
                    Type = LogType.warning;
                    break;
                // Only Error and Warning levels are accepted; any other level ends construction
                // with an exception.
                default:
                    throw new Utilities.Common.Exceptions.NotImplementedException("Unknown MessageLevel");
            }

            if (String.IsNullOrEmpty(message.Description))
            {
                throw new RequiredParameterNotFoundException("description", "");
            }

            BaseDescription = message.Description;
            ResourceId = message.ResourceId;
            ResourceLib = message.ResouceLib;
            Number = message.Number;

            // Parameters is always a new dictionary here, empty when the message has none;
            // Dictionary.Add throws if two parameters share a name.
            Parameters = new Dictionary<string, string>();
            if (message.Parameters != null)
            {
                foreach (var param in message.Parameters)
                {
                    Parameters.Add(param.Name, param.Value);
                }
            }

            // Each parameter replaces every "{name}" occurrence in the description, in dictionary
            // order; for example "Missing {file}" with file = "a.xml" becomes "Missing a.xml".
            // BaseDescription keeps the unreplaced text.
            var tempDesc = message.Description;
            foreach (var param in Parameters)
            {
                tempDesc = tempDesc.Replace("{" + param.Key + "}", param.Value);
            }

            Description = tempDesc;

            // MessageRelatedInfo: object that points to crucial info for this message.
            RelatedInfo = new List<Utilities.Common.Exceptions.RelatedInfo.Base.BaseRelatedInfo>();
            // At most one object-based entry is added, chosen by the first test that matches: a
            // status gives the language-with-status form, then a language card id gives the
            // language form, then a non-empty version gives the version form, and finally any type
            // other than ISHNone gives the logical form.
            if (message.RelatedInfoIshObject != null)
            {
                var mri = message.RelatedInfoIshObject;
                if (mri.Status != null)
                {
                    // Card ids for the logical and version levels are passed as empty strings; the
                    // nullable language card id goes through ToString(long?), which yields an
                    // empty string when it has no value.
                    RelatedInfo.Add(new RelatedInfoLanguageWithStatus(mri.LogicalId, mri.IshType.ToString(), mri.Title, string.Empty, string.Empty, mri.VersionNumber, ToString(mri.LanguageCardId), mri.Language, mri.Resolution, mri.Status));
                }
                else if (mri.LanguageCardId.HasValue)
                {
                    RelatedInfo.Add(new RelatedInfoLanguage(mri.LogicalId, mri.IshType.ToString(), mri.Title, string.Empty, string.Empty, mri.VersionNumber, ToString(mri.LanguageCardId), mri.Language, mri.Resolution));
                }
                else if (!string.IsNullOrEmpty(mri.VersionNumber))
                {
                    RelatedInfo.Add(new RelatedInfoVersion(mri.LogicalId, mri.IshType.ToString(), mri.Title, string.Empty, string.Empty, mri.VersionNumber));
                }
                else if (mri.IshType != Dalvovia.RalreRa.Plugins.SDK.IshType.ISHNone)
                {
                    RelatedInfo.Add(new RelatedInfoLogical(mri.LogicalId, mri.IshType.ToString()));
                }
            }
            // The pattern switch adds at most one more entry; a related-info type not listed among
            // the cases adds nothing.
            if (message.RelatedInfo != null)
            {
                switch (message.RelatedInfo)
                {
                    case MessageRelatedInfo.RelatedInfoConref conref: // <relatedinfo><conref>y6ksfinqee</conref></relatedinfo>
                        RelatedInfo.Add(new RelatedInfoConRef(conref.Id));
                        break;
                    case MessageRelatedInfo.RelatedInfoHyperlink hyperlink: // <relatedinfo><hyperlink>y6ijaatsqh</hyperlink></relatedinfo>
                        RelatedInfo.Add(new RelatedInfoHyperlink(hyperlink.Id));
                        break;
                    case MessageRelatedInfo.RelatedInfoLink link: // <relatedinfo><link>y6hgl132r2</link></relatedinfo>
                        RelatedInfo.Add(new RelatedInfoLink(link.Id));
                        break;
                    case MessageRelatedInfo.RelatedInfoVariable variable: // <relatedinfo><varid>y6kzodg08n</varid></relatedinfo>
                        RelatedInfo.Add(new RelatedInfoVariable(variable.Id));
                        break;
                    case MessageRelatedInfo.RelatedInfoXmlParseError xmlParseError: // <relatedinfo><parseerror><reason>B</reason><line>5</line><errorcode>C00CE556</errorcode></parseerror></relatedinfo>
                        RelatedInfo.Add(new RelatedInfoXmlParseError(xmlParseError.Reason, xmlParseError.Line, xmlParseError.LinePos, xmlParseError.ErrorCode, string.Empty));
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds an entry from an element in the shape GetXml writes, so a log can be read back;
        /// the logid attribute written by GetXml is not read.
        /// </summary>
        public LogEntry(XElement logEntry)
        {
            Type = Enumerations.ToLogType(logEntry.Name.LocalName);
            ResourceId = logEntry.Attribute(XName.Get("resourceid"))?.Value;
            ResourceLib = logEntry.Attribute(XName.Get("resourcelib"))?.Value;
            // Convert.ToInt32 returns 0 when the number attribute is absent (null) and throws on
            // non-numeric text.
            Number = Convert.ToInt32(logEntry.Attribute(XName.Get("number"))?.Value);
            Parameters = new Dictionary<string, string>();
            if (logEntry.Element(XName.Get("basedescription")) != null)
            {
                BaseDescription = logEntry.Element(XName.Get("basedescription"))?.Value;
            }

            if (logEntry.Element(XName.Get("desc")) != null)
            {
                Description = logEntry.Element(XName.Get("desc"))?.Value;
            }

            // Each param element needs a paramname attribute, and duplicate names make
            // Dictionary.Add throw.
            foreach (var param in logEntry.Elements(XName.Get("param")))
            {
                Parameters.Add(param.Attribute(XName.Get("paramname")).Value, param.Value);
            }

            //Creates Related Info if present
            var relatedInfo = logEntry.Element(XName.Get("relatedinfo"));
            // RelatedInfo stays null when there is no relatedinfo element, unlike the IMessage
            // constructor, which always creates a list.
            if (relatedInfo != null)
            {
                RelatedInfo = new List<Utilities.Common.Exceptions.RelatedInfo.Base.BaseRelatedInfo>();

                // Each kind of child is checked on its own, so one relatedinfo element can add
                // several entries, but only the first child of each name is used.
                if (relatedInfo.Element(XName.Get("conref")) != null)
                {
                    RelatedInfo.Add(new RelatedInfoConRef(relatedInfo.Element(XName.Get("conref"))?.Value));
                }

                if (relatedInfo.Element(XName.Get("hyperlink")) != null)
                {
                    RelatedInfo.Add(new RelatedInfoHyperlink(relatedInfo.Element(XName.Get("hyperlink"))?.Value));
                }

                if (relatedInfo.Element(XName.Get("link")) != null)
                {
                    RelatedInfo.Add(new RelatedInfoLink(relatedInfo.Element(XName.Get("link"))?.Value));
                }

                if (relatedInfo.Element(XName.Get("varid")) != null)
                {
                    RelatedInfo.Add(new RelatedInfoVariable(relatedInfo.Element(XName.Get("varid"))?.Value));
                }

                var parseError = relatedInfo.Element(XName.Get("parseerror"));
                if (parseError != null)
                {
                    string reason = parseError.Element(XName.Get("reason"))?.Value;
                    string line = parseError.Element(XName.Get("line"))?.Value;
                    string linepos = parseError.Element(XName.Get("linepos"))?.Value;
                    string errorCode = parseError.Element(XName.Get("errorcode"))?.Value;
                    string srctext = parseError.Element(XName.Get("srctext"))?.Value;
                    RelatedInfo.Add(new RelatedInfoXmlParseError(reason, line, linepos, errorCode, srctext));
                }

                var ishField = relatedInfo.Element(XName.Get("ishfield"));
                if (ishField != null)
                {
                    string fieldName = ishField.Attribute(XName.Get("name"))?.Value;
                    string level = ishField.Attribute(XName.Get("level"))?.Value;
                    string value = ishField.Value;
                    RelatedInfo.Add(new RelatedInfoIshField(fieldName, level, typeof(string), value));
                }

                var ishObject = relatedInfo.Element(XName.Get("ishobject"));
                if (ishObject != null)
                {
                    // Collects the object's attributes and field values; absent fields come back
                    // as empty strings and absent card ids as null.
                    ReadInfoFromRelatedInfoObjectNode(ishObject, out var logicalId, out var ishtype, out var title,
                        out var version, out var language, out var resolution,
                        out var logicalCardId, out var versionCardId, out var languageCardId, out var status, out var outputFormatRef);
                    bool hasStatus = !string.IsNullOrEmpty(status);
                    // Chooses the most specific form the data supports: output format plus
                    // language card id gives a publication output, a language card id alone gives
                    // a language entry, a language without card id gives the incomplete form, then
                    // version, then logical id. Status only picks the "WithStatus" variants of the
                    // first two forms.
                    if (!string.IsNullOrEmpty(outputFormatRef) && !string.IsNullOrEmpty(languageCardId))
                    {
                        if (hasStatus)
                        {
                            RelatedInfo.Add(new RelatedInfoPublicationOutputWithStatus(logicalId, ishtype, title, logicalCardId, versionCardId,
                                version, languageCardId, language, outputFormatRef, status));
                        } 
                        else
                        {
                            RelatedInfo.Add(new RelatedInfoPublicationOutput(logicalId, ishtype, title, logicalCardId,
                                versionCardId, version, languageCardId, language, outputFormatRef));
                        }
                    }
                    else if (!string.IsNullOrEmpty(languageCardId))
                    {
                        if (hasStatus)
                        {
                            RelatedInfo.Add(new RelatedInfoLanguageWithStatus(logicalId, ishtype, title, logicalCardId, versionCardId,
                                version, languageCardId, language, resolution, status));
                        } 
                        else
                        {
                            RelatedInfo.Add(new RelatedInfoLanguage(logicalId, ishtype, title, logicalCardId, versionCardId,
                                version, languageCardId, language, resolution));
                        }
                    }
                    else if (!string.IsNullOrEmpty(language))
                    {
                        RelatedInfo.Add(new RelatedInfoLanguageIncomplete(logicalId, ishtype, version, language,
                            resolution));
                    }
                    else if (!string.IsNullOrEmpty(version))
                    {
                        // Card ids are passed as null here, while the IMessage constructor passes
                        // empty strings for the same positions.
                        RelatedInfo.Add(new RelatedInfoVersion(logicalId, ishtype, title, null, null,
                            version));
                    }
                    else if (!string.IsNullOrEmpty(logicalId))
                    {
                        RelatedInfo.Add(new RelatedInfoLogical(logicalId, ishtype));
                    }
                }
            }
        }
        #endregion

        #region output generation to XML

        /// <summary>
        /// Writes one element named after the log type, with the given sequence number as logid;
        /// element and attribute names match what the XElement constructor reads.
        /// </summary>
        public void GetXml(ref IshXmlWriter xmlWriter, long sequenceNumber)
        {
            xmlWriter.WriteStartElement(Type.ToString());
            xmlWriter.WriteAttributeString("logid", sequenceNumber.ToString());
            xmlWriter.WriteAttributeString("resourceid", ResourceId);
            xmlWriter.WriteAttributeString("resourcelib", ResourceLib);
            xmlWriter.WriteAttributeString("number", Number.ToString());
            AppendStringContentNode(ref xmlWriter, "basedescription", BaseDescription);
            AppendStringContentNode(ref xmlWriter, "desc", Description);
            foreach (var parameter in Parameters)
            {
                xmlWriter.WriteStartElement("param");
                xmlWriter.WriteAttributeString("paramname", parameter.Key);
                // paramtype is always "String"; the reader ignores this attribute.
                xmlWriter.WriteAttributeString("paramtype", "String");
                xmlWriter.WriteString(IshXmlHelper.RemoveInvalidXmlChars(parameter.Value));
                xmlWriter.WriteEndElement();
            }

            // Related info is written by a helper even when RelatedInfo is null, which happens for
            // XML input without a relatedinfo element.
            new RelatedInfoXmlHelper(null).AppendRelatedInfoNode(xmlWriter, RelatedInfo);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Serializes the entry to a string, parses it again, and copies its nodes into the
        /// caller's writer, so it can be placed inside a larger document.
        /// </summary>
        public void WriteTo(XmlWriter writer, long sequenceNumber)
        {
            using (XmlReader xmlReader = IshXmlHelper.CreateXmlReader(this.ToString(sequenceNumber)))
            {
                while (!xmlReader.EOF)
                {
                    // The declaration and the reader's initial None state are stepped over with
                    // Read; WriteNode copies each remaining node and moves the reader past it,
                    // which is what moves the loop toward EOF.
                    if (xmlReader.NodeType == XmlNodeType.XmlDeclaration || xmlReader.NodeType == XmlNodeType.None)
                    {
                        xmlReader.Read();
                    }
                    else
                    {
                        writer.WriteNode(xmlReader, false);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves to the ToString(long) overload, so the result is the entry's XML with logid 0.
        /// </summary>
        public override string ToString()
        {
            return ToString(0L);
        }

        /// <summary>
        /// Used for nullable card ids: returns an empty string when there is no value, otherwise
        /// the number as text.
        /// </summary>
        private string ToString(long? value)
        {
            if (!value.HasValue)
            {
                return string.Empty;
            }
            return value.ToString();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Characters that are not allowed in XML are stripped before the text is written, so
        /// arbitrary message text can be logged.
        /// </summary>
        private static void AppendStringContentNode(ref IshXmlWriter xmlWriter, string nodeName, string content)
        {
            xmlWriter.WriteStartElement(nodeName);
            xmlWriter.WriteString(IshXmlHelper.RemoveInvalidXmlChars(content));
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes into a fresh IshXmlWriter and closes it before reading the text, so the element
        /// is complete when the string is returned.
        /// </summary>
        private string ToString(long sequenceNumber)
        {
            var xmlWriter = new IshXmlWriter(false, null);
            GetXml(ref xmlWriter, sequenceNumber);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        /// <summary>
        /// The ishref and ishtype attributes default to empty strings, while the three card-id
        /// attributes stay null when absent. All field-based outputs start empty and stay so when
        /// there is no ishfields child.
        /// </summary>
        private void ReadInfoFromRelatedInfoObjectNode(XElement ishobjectElement, out string logicalId, out string ishtype, out string title, out string version, out string language, out string resolution, out string logicalCardId, out string versionCardId, out string languageCardId, out string status, out string outputFormatRef)
        {
            logicalId = (string)ishobjectElement.Attribute(XName.Get("ishref")) ?? "";
            ishtype = (string)ishobjectElement.Attribute(XName.Get("ishtype")) ?? "";
            logicalCardId = (string)ishobjectElement.Attribute(XName.Get("ishlogicalref")) ?? null;
            versionCardId = (string)ishobjectElement.Attribute(XName.Get("ishversionref")) ?? null;
            languageCardId = (string)ishobjectElement.Attribute(XName.Get("ishlngref")) ?? null;

            title = String.Empty;
            version = String.Empty;
            language = String.Empty;
            resolution = String.Empty;
            status = String.Empty;
            outputFormatRef = String.Empty;
            if (ishobjectElement.Element(XName.Get("ishfields")) == null)
            {
                return;
            }
            // Fields are parsed from the ishfields XML text and each is looked up by name at a
            // fixed level: the title at logical level, the version at version level, and language,
            // resolution, status and output format at language level.
            IshFields ishFields = new IshFields(ishobjectElement.Element(XName.Get("ishfields"))?.ToString(), null);
            if (ishFields.TryGetValue("FTITLE", ISHLevel.Logical, out IshField field))
            {
                title = field.Value;
            }
            if (ishFields.TryGetValue("VERSION", ISHLevel.Version, out field))
            {
                version = field.Value;
            }
            if (ishFields.TryGetValue("DOC-LANGUAGE", ISHLevel.Language, out field))
            {
                language = field.Value;
            }
            if (ishFields.TryGetValue("FRESOLUTION", ISHLevel.Language, out field))
            {
                resolution = field.Value;
            }
            if (ishFields.TryGetValue("FSTATUS", ISHLevel.Language, out field))
            {
                status = field.Value;
            }
            if (ishFields.TryGetValue("FISHOUTPUTFORMATREF", ISHLevel.Language, out field))
            {
                outputFormatRef = field.Value;
            }
        }
        #endregion
    }
}
