/*
 * Turns a list of related-info items into one "relatedinfo" XML element, written through an
 * IshXmlWriter. AppendRelatedInfoNode dispatches each item by its runtime type. Plain references
 * become single text elements, parse errors become a nested "parseerror" element, and object
 * references become "ishobject" elements with reference attributes and usually an "ishfields"
 * block of "ishfield" children. Field values become text through the format settings fixed at
 * construction: the multi-value separator, the display date format and the decimal separator.
 * Element text is passed through IshXmlHelper.RemoveInvalidXmlChars before writing, while
 * attribute values are written as given. An item of an unlisted type is logged and skipped, and
 * the rest of the node is still written.
 */
using System;
using System.Collections.Generic;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo.Base;
using Dalvovia.Utilities.Common.Helpers;
using Dalvovia.Utilities.Logging;

using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.BorderControl.Helpers
{
    public class RelatedInfoXmlHelper
    {
        readonly ILogService _logService = LogService.Create();
        /// <summary>
        /// Fixed once in the constructor and read by the value-to-text conversions.
        /// </summary>
        readonly IRepositoryFormatSettings _formatSettings;

        /// <summary>
        /// Settings are resolved in this order: the explicit argument, then the current CallContext
        /// repository's FormatSettings, then a default RepositoryFormatSettings. Because the choice
        /// is made once, a later change to the call context does not affect an existing instance.
        /// </summary>
        public RelatedInfoXmlHelper(IRepositoryFormatSettings formatSettings = null)
        {
            if (formatSettings != null) _formatSettings = formatSettings;
            else if (CallContext.RepositoryContext != null) _formatSettings = CallContext.RepositoryContext.FormatSettings;
            else _formatSettings = new RepositoryFormatSettings();
        }

        public void AppendRelatedInfoNode(IshXmlWriter xmlWriter, IList<BaseRelatedInfo> relatedInfo)
        {
            // A null or empty list writes nothing at all, not even an empty "relatedinfo" element.
            if (relatedInfo == null) return;
            if (relatedInfo.Count <= 0) return;

            xmlWriter.WriteStartElement("relatedinfo");
            // The first matching `is` test wins. If one listed type derives from another, its
            // branch has to stay above its base type's branch or it would be written in the base
            // type's shape.
            foreach (BaseRelatedInfo eachRelatedInfo in relatedInfo)
            {
                if (eachRelatedInfo is RelatedInfoConRef)
                {
                    RelatedInfoConRef castedConRef = (RelatedInfoConRef)eachRelatedInfo;
                    AppendStringContentNode(xmlWriter: xmlWriter, nodeName: "conref", content: castedConRef.Id);
                }
                else if (eachRelatedInfo is RelatedInfoHyperlink)
                {
                    RelatedInfoHyperlink castedHyperlink = (RelatedInfoHyperlink)eachRelatedInfo;
                    AppendStringContentNode(xmlWriter: xmlWriter, nodeName: "hyperlink", content: castedHyperlink.Id);
                }
                else if (eachRelatedInfo is RelatedInfoLink)
                {
                    RelatedInfoLink castedLink = (RelatedInfoLink)eachRelatedInfo;
                    AppendStringContentNode(xmlWriter: xmlWriter, nodeName: "link", content: castedLink.Id);
                }
                else if (eachRelatedInfo is RelatedInfoVariable)
                {
                    RelatedInfoVariable castedVariable = (RelatedInfoVariable)eachRelatedInfo;
                    AppendStringContentNode(xmlWriter: xmlWriter, nodeName: "varid", content: castedVariable.Id);
                }
                else if (eachRelatedInfo is RelatedInfoXmlParseError)
                {
                    RelatedInfoXmlParseError castedParseError = (RelatedInfoXmlParseError)eachRelatedInfo;
                    AppendParseErrorNode(xmlWriter: xmlWriter, relatedInfo: castedParseError);
                }
                else if (eachRelatedInfo is RelatedInfoLogical)
                {
                    RelatedInfoLogical castedLogical = (RelatedInfoLogical)eachRelatedInfo;
                    AppendRelatedInfoLogical(xmlWriter: xmlWriter, relatedInfo: castedLogical);
                }
                else if (eachRelatedInfo is RelatedInfoVersion)
                {
                    RelatedInfoVersion castedVersion = (RelatedInfoVersion)eachRelatedInfo;
                    AppendRelatedInfoVersion(xmlWriter: xmlWriter, relatedInfo: castedVersion);
                }
                else if (eachRelatedInfo is RelatedInfoLanguageWithStatus)
                {
                    RelatedInfoLanguageWithStatus castedLanguageWithStatus = (RelatedInfoLanguageWithStatus)eachRelatedInfo;
                    AppendRelatedInfoLanguageWithStatus(xmlWriter: xmlWriter, relatedInfo: castedLanguageWithStatus);
                }
                else if (eachRelatedInfo is RelatedInfoLanguage)
                {
                    RelatedInfoLanguage castedLanguage = (RelatedInfoLanguage)eachRelatedInfo;
                    AppendRelatedInfoLanguage(xmlWriter: xmlWriter, relatedInfo: castedLanguage);
                }
                else if (eachRelatedInfo is RelatedInfoLanguageIncomplete)
                {
                    RelatedInfoLanguageIncomplete castedLanguageIncomplete = (RelatedInfoLanguageIncomplete)eachRelatedInfo;
                    AppendRelatedInfoLanguageIncomplete(xmlWriter: xmlWriter, relatedInfo: castedLanguageIncomplete);
                }
                else if (eachRelatedInfo is RelatedInfoPublicationOutputWithStatus)
                {
                    RelatedInfoPublicationOutputWithStatus castedPublicationOutputWithStatus = (RelatedInfoPublicationOutputWithStatus)eachRelatedInfo;
                    AppendRelatedInfoPublicationOutputWithStatus(xmlWriter: xmlWriter, relatedInfo: castedPublicationOutputWithStatus);
                }
                else if (eachRelatedInfo is RelatedInfoPublicationOutput)
                {
                    RelatedInfoPublicationOutput castedPublicationOutput = (RelatedInfoPublicationOutput)eachRelatedInfo;
                    AppendRelatedInfoPublicationOutput(xmlWriter: xmlWriter, relatedInfo: castedPublicationOutput);
                }
                else if (eachRelatedInfo is RelatedInfoIshField)
                {
                    RelatedInfoIshField castedIshField = (RelatedInfoIshField)eachRelatedInfo;
                    AppendRelatedInfoIshField(xmlWriter: xmlWriter, relatedInfo: castedIshField);
                }
                else
                {
                    // The exception is built only to obtain its invariant message and is never
                    // thrown. The item leaves no child element, and the loop moves on to the next
                    // item.
                    Dalvovia.Utilities.Common.Exceptions.NotImplementedException notImplementedException = new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Unknown RelatedInfo object: " + eachRelatedInfo.GetType().Name);
                    _logService.Warn(notImplementedException.GetInvariantMessage());
                }
            }
            // Closes the "relatedinfo" element opened above, so every item's output ends up nested
            // inside it.
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes &lt;nodeName&gt;content&lt;/nodeName&gt;, stripping characters that are invalid
        /// in XML so the text can be written.
        /// </summary>
        void AppendStringContentNode(IshXmlWriter xmlWriter, String nodeName, String content)
        {
            xmlWriter.WriteStartElement(localName: nodeName);
            xmlWriter.WriteString(IshXmlHelper.RemoveInvalidXmlChars(content));
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// An "ishfield" element is always emitted. A null Value or a failed conversion both end up
        /// as empty element text.
        /// </summary>
        void AppendRelatedInfoIshField(IshXmlWriter xmlWriter, RelatedInfoIshField relatedInfo)
        {
            string ishFieldValue = string.Empty;
            try
            {
                if (relatedInfo.Value != null)
                {
                    // The enumerable cases are tested before the default. A plain string is
                    // IEnumerable<char>, not IEnumerable<string>, so it falls to the default case
                    // and is written as itself.
                    switch (relatedInfo.Value)
                    {
                        case IEnumerable<string> ienumerableString: // this also matches the IList<string>
                            ishFieldValue = ConvertValuesToString(ienumerableString);
                            break;
                        case IEnumerable<DateTime> ienumerableDateTime:
                            ishFieldValue = ConvertValuesToString(ienumerableDateTime);
                            break;
                        case IEnumerable<decimal> ienumerableDecimal:
                            ishFieldValue = ConvertValuesToString(ienumerableDecimal);
                            break;
                        case IEnumerable<long> ienumerableLong:
                            ishFieldValue = ConvertValuesToString(ienumerableLong);
                            break;
                        default:
                            ishFieldValue = ConvertValueToString(relatedInfo.Value);
                            break;
                    }
                }
            }
            catch (Exception conversionExc)
            {
                // Any exception from conversion is caught here, logged with the field's name and
                // level, and turned into an empty value so the XML output continues.
                _logService.Warn("Converting value for RelatedInfoIshField with name '{Name}' and level '{IshLevel}' failed with: {Message}", relatedInfo.Name, relatedInfo.IshLevel, conversionExc.GetInvariantMessage());
                ishFieldValue = string.Empty;
            }
            AppendIshField(xmlWriter, relatedInfo.Name, relatedInfo.IshLevel, ishFieldValue);
        }

        /// <summary>
        /// A separator is placed before each element once the result is non-empty. Example: ["en",
        /// "fr"] with separator ", " gives "en, fr". Each element is formatted by
        /// ConvertValueToString, so dates and decimals follow the configured formats.
        /// </summary>
        private string ConvertValuesToString<T>(IEnumerable<T> list)
        {
            string result=string.Empty;
            foreach (var l in list)
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result += _formatSettings.MultiValueSeparator;
                }
                result += ConvertValueToString(l);
            }
            return result;
        }

        /// <summary>
        /// DateTime is formatted with DisplayDateTimeFormat as local time, and decimal uses the
        /// configured NumberDecimalSeparator. Every other type uses its own ToString.
        /// </summary>
        private string ConvertValueToString(object value)
        {
            switch (value)
            {
                case DateTime dateTime:
                    return IshConverter.ToString(dateTime, _formatSettings.DisplayDateTimeFormat, DateTimeKind.Local);
                case decimal aDecimal:
                    return IshConverter.ToString(aDecimal, _formatSettings.NumberDecimalSeparator);
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// When the level is null or empty, the "level" attribute is left out. Otherwise the level
        /// name, such as "logical", "version" or "lng", is mapped to attribute text by
        /// Enumerations.GetISHLevelAttribute.
        /// </summary>
        void AppendIshField(IshXmlWriter xmlWriter, string name, string level, string value)
        {
            xmlWriter.WriteStartElement(localName: "ishfield");
            xmlWriter.WriteAttributeString("name", name);
            if (!string.IsNullOrEmpty(level))
                xmlWriter.WriteAttributeString("level", RalreRa.Configuration.Enumerations.GetISHLevelAttribute(level));
            xmlWriter.WriteString(IshXmlHelper.RemoveInvalidXmlChars(value));
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The "ishfields" element is written even if every field is skipped. Fields appear in a
        /// fixed order: FTITLE, VERSION, DOC-LANGUAGE, FRESOLUTION, FSTATUS. The tests compare with
        /// string.Empty rather than IsNullOrEmpty, so only an exactly empty string skips a field.
        /// The optional parameters default to "", which skips them.
        /// </summary>
        void AppendIshFields(IshXmlWriter xmlWriter, string title, string versionNumber, string language = "", string resolution = "", string status = "")
        {
            xmlWriter.WriteStartElement(localName: "ishfields");
            if (title != string.Empty) AppendIshField(xmlWriter: xmlWriter, name: "FTITLE", level: "logical", value: title);
            if (versionNumber != string.Empty) AppendIshField(xmlWriter: xmlWriter, name: "VERSION", level: "version", value: versionNumber);
            if (language != string.Empty) AppendIshField(xmlWriter: xmlWriter, name: "DOC-LANGUAGE", level: "lng", value: language);
            if (resolution != string.Empty) AppendIshField(xmlWriter: xmlWriter, name: "FRESOLUTION", level: "lng", value: resolution);
            if (status != string.Empty) AppendIshField(xmlWriter: xmlWriter, name: "FSTATUS", level: "lng", value: status);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// A logical reference carries only the ishref and ishtype attributes and has no
        /// "ishfields" block.
        /// </summary>
        void AppendRelatedInfoLogical(IshXmlWriter xmlWriter, RelatedInfoLogical relatedInfo)
        {
            xmlWriter.WriteStartElement(localName: "ishobject");
            xmlWriter.WriteAttributeString("ishref", relatedInfo.LogicalId);
            xmlWriter.WriteAttributeString("ishtype", relatedInfo.IshType);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Adds an "ishfields" block with only the title and version number. The language,
        /// resolution and status defaults leave those fields out.
        /// </summary>
        void AppendRelatedInfoVersion(IshXmlWriter xmlWriter, RelatedInfoVersion relatedInfo)
        {
            xmlWriter.WriteStartElement(localName: "ishobject");
            xmlWriter.WriteAttributeString("ishref", relatedInfo.LogicalId);
            xmlWriter.WriteAttributeString("ishtype", relatedInfo.IshType);
            this.AppendIshFields(xmlWriter: xmlWriter, title: relatedInfo.Title, versionNumber: relatedInfo.VersionNumber);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The title is passed as string.Empty, so FTITLE is never written for this type. No
        /// card-id attributes are written, only ishref and ishtype.
        /// </summary>
        void AppendRelatedInfoLanguageIncomplete(IshXmlWriter xmlWriter, RelatedInfoLanguageIncomplete relatedInfo)
        {
            xmlWriter.WriteStartElement(localName: "ishobject");
            xmlWriter.WriteAttributeString("ishref", relatedInfo.LogicalId);
            xmlWriter.WriteAttributeString("ishtype", relatedInfo.IshType);
            this.AppendIshFields(xmlWriter: xmlWriter, title: string.Empty, versionNumber: relatedInfo.VersionNumber, language: relatedInfo.Language, resolution: relatedInfo.Resolution);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The logical and version card ids become attributes only when they are non-empty, but
        /// ishlngref is always written. Fields cover title, version, language and resolution,
        /// without status.
        /// </summary>
        void AppendRelatedInfoLanguage(IshXmlWriter xmlWriter, RelatedInfoLanguage relatedInfo)
        {
            xmlWriter.WriteStartElement(localName: "ishobject");
            xmlWriter.WriteAttributeString("ishref", relatedInfo.LogicalId);
            xmlWriter.WriteAttributeString("ishtype", relatedInfo.IshType);
            if (!string.IsNullOrEmpty(relatedInfo.LogicalCardId)) xmlWriter.WriteAttributeString("ishlogicalref", relatedInfo.LogicalCardId);
            if (!string.IsNullOrEmpty(relatedInfo.VersionCardId)) xmlWriter.WriteAttributeString("ishversionref", relatedInfo.VersionCardId);
            xmlWriter.WriteAttributeString("ishlngref", relatedInfo.LanguageCardId);
            this.AppendIshFields(xmlWriter: xmlWriter, title: relatedInfo.Title, versionNumber: relatedInfo.VersionNumber, language: relatedInfo.Language, resolution: relatedInfo.Resolution);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Same shape as AppendRelatedInfoLanguage, with one addition: the status is also passed,
        /// so an FSTATUS field follows FRESOLUTION when it is non-empty.
        /// </summary>
        void AppendRelatedInfoLanguageWithStatus(IshXmlWriter xmlWriter, RelatedInfoLanguageWithStatus relatedInfo)
        {
            xmlWriter.WriteStartElement(localName: "ishobject");
            xmlWriter.WriteAttributeString("ishref", relatedInfo.LogicalId);
            xmlWriter.WriteAttributeString("ishtype", relatedInfo.IshType);
            if (!string.IsNullOrEmpty(relatedInfo.LogicalCardId)) xmlWriter.WriteAttributeString("ishlogicalref", relatedInfo.LogicalCardId);
            if (!string.IsNullOrEmpty(relatedInfo.VersionCardId)) xmlWriter.WriteAttributeString("ishversionref", relatedInfo.VersionCardId);
            xmlWriter.WriteAttributeString("ishlngref", relatedInfo.LanguageCardId);
            this.AppendIshFields(xmlWriter: xmlWriter, title: relatedInfo.Title, versionNumber: relatedInfo.VersionNumber, language: relatedInfo.Language, resolution: relatedInfo.Resolution, status: relatedInfo.Status);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes five child elements in a fixed order: reason, line, linepos, errorcode, srctext.
        /// Each one goes through AppendStringContentNode, so every value is sanitized.
        /// </summary>
        void AppendParseErrorNode(IshXmlWriter xmlWriter, RelatedInfoXmlParseError relatedInfo)
        {
            xmlWriter.WriteStartElement(localName: "parseerror");
            AppendStringContentNode(xmlWriter: xmlWriter, nodeName: "reason", content: relatedInfo.Reason);
            AppendStringContentNode(xmlWriter: xmlWriter, nodeName: "line", content: relatedInfo.Line);
            AppendStringContentNode(xmlWriter: xmlWriter, nodeName: "linepos", content: relatedInfo.LinePos);
            AppendStringContentNode(xmlWriter: xmlWriter, nodeName: "errorcode", content: relatedInfo.ErrorCode);
            AppendStringContentNode(xmlWriter: xmlWriter, nodeName: "srctext", content: relatedInfo.SrcText);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Unlike the language variants, all three card-id attributes are written unconditionally.
        /// The "ishfields" block is built inline here because it needs FISHOUTPUTFORMATREF, which
        /// AppendIshFields does not offer.
        /// </summary>
        void AppendRelatedInfoPublicationOutput(IshXmlWriter xmlWriter, RelatedInfoPublicationOutput relatedInfo)
        {
            xmlWriter.WriteStartElement(localName: "ishobject");
            xmlWriter.WriteAttributeString("ishref", relatedInfo.LogicalId);
            xmlWriter.WriteAttributeString("ishtype", relatedInfo.IshType);
            xmlWriter.WriteAttributeString("ishlogicalref", relatedInfo.LogicalCardId);
            xmlWriter.WriteAttributeString("ishversionref", relatedInfo.VersionCardId);
            xmlWriter.WriteAttributeString("ishlngref", relatedInfo.LanguageCardId);
            xmlWriter.WriteStartElement(localName: "ishfields");
            if (relatedInfo.Title != string.Empty) AppendIshField(xmlWriter: xmlWriter, name: "FTITLE", level: "logical", value: relatedInfo.Title);
            if (relatedInfo.VersionNumber != string.Empty) AppendIshField(xmlWriter: xmlWriter, name: "VERSION", level: "version", value: relatedInfo.VersionNumber);
            if (relatedInfo.Language != string.Empty) AppendIshField(xmlWriter: xmlWriter, name: "DOC-LANGUAGE", level: "lng", value: relatedInfo.Language);
            if (relatedInfo.OutputFormat != string.Empty) AppendIshField(xmlWriter: xmlWriter, name: "FISHOUTPUTFORMATREF", level: "lng", value: relatedInfo.OutputFormat);
            // The first end closes "ishfields" and the second closes "ishobject"; their order
            // matches the two start calls above.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Same output as AppendRelatedInfoPublicationOutput, plus the status. For publication
        /// outputs the status is written as FISHPUBSTATUS, not the FSTATUS that AppendIshFields
        /// uses for language objects.
        /// </summary>
        void AppendRelatedInfoPublicationOutputWithStatus(IshXmlWriter xmlWriter, RelatedInfoPublicationOutputWithStatus relatedInfo)
        {
            xmlWriter.WriteStartElement(localName: "ishobject");
            xmlWriter.WriteAttributeString("ishref", relatedInfo.LogicalId);
            xmlWriter.WriteAttributeString("ishtype", relatedInfo.IshType);
            xmlWriter.WriteAttributeString("ishlogicalref", relatedInfo.LogicalCardId);
            xmlWriter.WriteAttributeString("ishversionref", relatedInfo.VersionCardId);
            xmlWriter.WriteAttributeString("ishlngref", relatedInfo.LanguageCardId);
            xmlWriter.WriteStartElement(localName: "ishfields");
            if (relatedInfo.Title != string.Empty) AppendIshField(xmlWriter: xmlWriter, name: "FTITLE", level: "logical", value: relatedInfo.Title);
            if (relatedInfo.VersionNumber != string.Empty) AppendIshField(xmlWriter: xmlWriter, name: "VERSION", level: "version", value: relatedInfo.VersionNumber);
            if (relatedInfo.Language != string.Empty) AppendIshField(xmlWriter: xmlWriter, name: "DOC-LANGUAGE", level: "lng", value: relatedInfo.Language);
            if (relatedInfo.OutputFormat != string.Empty) AppendIshField(xmlWriter: xmlWriter, name: "FISHOUTPUTFORMATREF", level: "lng", value: relatedInfo.OutputFormat);
            if (relatedInfo.Status != string.Empty) AppendIshField(xmlWriter: xmlWriter, name: "FISHPUBSTATUS", level: "lng", value: relatedInfo.Status);
            // Closes "ishfields" and then "ishobject", in the reverse order of the two start calls
            // above.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

    }
}
