using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.Utilities.Common
{
    /// <summary>
    /// Streaming copy of an XML document in which each node kind is handed to a callback that
    /// writes it and must advance the reader.
    /// </summary>
    public class IshXmlParser
    {
        #region Constants

        #endregion

        #region Public methods

        /// <summary>
        /// The XmlParser operates on a memory Stream passed in with an XmlReaderSettings which are already configured in your chosen manner. Equally the XmlSettings to 
        /// create the outputStream are preconfigured too, that is for example encoding. But at the time of this writing, to avoid 
        /// encoding-version-DTD-and-other-issues, all in- and out-going content again MUST be encoding with Unicode. This allows
        /// - removal of XML encoding in header for Unicode
        /// - pass-through of the Unicode encoded version
        /// </summary>
        public static void ParseXml(MemoryStream inputStream, Encoding encoding, XmlReaderSettings xmlReaderSettings, Action<XmlReader, XmlWriter> addXmlDeclaration, Action<XmlReader, XmlWriter> addDocumentType, Action<XmlReader, XmlWriter> addElement, Action<XmlReader, XmlWriter> addDefault, out MemoryStream outputStream)
        {
            // The input is always rewound, so a stream that was already read is parsed from the
            // beginning.
            inputStream.Position = 0L;
            outputStream = new MemoryStream();
            using (XmlReader xmlReader = XmlReader.Create(inputStream, xmlReaderSettings))
            {
                using (XmlWriter xmlWriter = IshXmlParser.GetXmlWriter(outputStream, encoding, closeOutput: false))
                {
                    xmlReader.Read();
                    while (!xmlReader.EOF)
                    {
                        XmlNodeType xmlNodeType = xmlReader.NodeType;
                        // Every callback must move the reader forward; otherwise the loop never
                        // terminates.
                        switch (xmlNodeType)
                        {
                            case XmlNodeType.DocumentType:
                                addDocumentType(xmlReader, xmlWriter);
                                break;
                            case XmlNodeType.Element:
                                addElement(xmlReader, xmlWriter);
                                break;
                            default:
                                if (xmlNodeType == XmlNodeType.XmlDeclaration)
                                {
                                    addXmlDeclaration(xmlReader, xmlWriter);
                                }
                                else
                                {
                                    addDefault(xmlReader, xmlWriter);
                                }
                                break;
                        }
                    }
                    xmlWriter.Flush();
                }
            }
        }

        /// <summary>
        /// Write the <see cref="xmlReader"/> as UTF-16 for the <see cref="xmlWriter"/>.
        /// </summary>
        public static void AddXmlDeclaration(XmlReader xmlReader, XmlWriter xmlWriter)
        {
            // Same encoding rewrite as IshProcessingInstruction.ChangeToUnicodeXmlDeclaration: the
            // first 10 characters encoding=" and the last quote are kept around UTF-16.
            string[] parts = xmlReader.Value.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int index = 0; index < parts.Length; index++)
            {
                string part = parts[index];
                if (part.ToLower().StartsWith("encoding"))
                {
                    string preString = part.Substring(0, 10);
                    string unicodeEncoding = "UTF-16";
                    string postString = part.Substring(part.Length - 1);
                    parts[index] = preString + unicodeEncoding + postString;
                }
            }
            xmlWriter.WriteProcessingInstruction(xmlReader.Name, string.Join(" ", parts));
            xmlReader.Read();
        }

        /// <summary>
        /// Will re-produce the <see cref="xmlReader"/> to the <see cref="xmlWriter"/> and optionally will include or exclude attributes marked as default (schema-driven). 
        /// </summary>
        /// <param name="addDefaultAttributes">If true all attributes are generated, even the default (schema-driven) ones.</param>
        /// <param name="parsingResults">This will update the resulting </param>
        public static void AddElement(XmlReader xmlReader, XmlWriter xmlWriter, bool addDefaultAttributes, IshXmlParsingResults parsingResults)
        {
            // Captured before moving onto attributes, because IsEmptyElement does not describe the
            // element once the reader sits on an attribute.
            bool isEmptyElement = xmlReader.IsEmptyElement;
            xmlWriter.WriteStartElement(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI);
            if (xmlReader.MoveToFirstAttribute())
            {
                do
                {
                    // Any attribute with this local name, in any namespace and even a defaulted
                    // one, marks the content as conditional.
                    if (xmlReader.LocalName == "ishcondition")
                    {
                        parsingResults.HasConditions = true;
                    }
                    // Non-short-circuit OR; with two booleans it gives the same result as ||. An
                    // attribute is written if it is explicit or if defaults are requested.
                    if (!xmlReader.IsDefault | addDefaultAttributes)
                    {
                        xmlWriter.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
                    }
                } while (xmlReader.MoveToNextAttribute());
            }
            // Only empty elements are closed here; a non-empty element's end tag arrives later as
            // an EndElement node and goes to the default callback.
            if (isEmptyElement)
            {
                xmlWriter.WriteEndElement();
            }
            xmlReader.Read();
        }

        /// <summary>
        /// Writes the document type of the <see cref="xmlReader"/> to the <see cref="xmlWriter"/>, resolving the DTD through the catalog.
        /// </summary>
        public static void AddDocumentType(XmlReader xmlReader, XmlWriter xmlWriter, XmlResolverUsingCatalog xmlResolver, IshXmlParsingResults parsingResults)
        {
            // Resolution tries the PUBLIC id first and falls back to the SYSTEM id only when that
            // fails. The resolved location replaces the original in the written doctype, while the
            // internal subset in Value is kept.
            parsingResults.HasDTD = true;
            string publicId = xmlReader.GetAttribute("PUBLIC");
            parsingResults.OriginalDTDSystemId = xmlReader.GetAttribute("SYSTEM");
            string resolvedDTDSystemId = string.Empty;
            if (!string.IsNullOrEmpty(publicId))
            {
                parsingResults.IsDTDReplaced = xmlResolver.TryResolveDTDPublicId(publicId, out resolvedDTDSystemId);
                parsingResults.ResolvedDTDSystemId = resolvedDTDSystemId;
            }
            if (!parsingResults.IsDTDReplaced && !string.IsNullOrEmpty(parsingResults.OriginalDTDSystemId))
            {
                parsingResults.IsDTDReplaced = xmlResolver.TryResolveDTDSystemId(parsingResults.OriginalDTDSystemId, out resolvedDTDSystemId);
                parsingResults.ResolvedDTDSystemId = resolvedDTDSystemId;
            }
            if (parsingResults.IsDTDReplaced)
            {
                parsingResults.HasValidDTD = XmlResolverUsingCatalog.IsValidLocation(resolvedDTDSystemId);
                xmlWriter.WriteDocType(xmlReader.Name, publicId, resolvedDTDSystemId, xmlReader.Value);
            }
            else
            {
                if (!string.IsNullOrEmpty(parsingResults.OriginalDTDSystemId))
                {
                    parsingResults.HasValidDTD = XmlResolverUsingCatalog.IsValidLocation(parsingResults.OriginalDTDSystemId);
                }
                else
                {
                    // A doctype with no SYSTEM id and no replacement has nothing to locate, so it
                    // counts as valid.
                    parsingResults.HasValidDTD = true;
                }
                xmlWriter.WriteDocType(xmlReader.Name, publicId, parsingResults.OriginalDTDSystemId, xmlReader.Value);
            }
            xmlReader.Read();
        }

        /// <summary>
        /// Creates an XmlWriter with the given encoding
        /// </summary>
        public static XmlWriter GetXmlWriter(MemoryStream output, Encoding encoding, bool closeOutput)
        {
            XmlWriterSettings settings = new XmlWriterSettings
            {
                CloseOutput = closeOutput,
                Encoding = encoding
            };
            return XmlWriter.Create(output, settings);
        }

        /// <summary>
        /// Creates convenient XmlReaderSettings
        /// </summary>
        public static XmlReaderSettings GetXmlReaderSettings(XmlResolver xmlResolver, ValidationType validationType, bool closeInput)
        {
            // DTD parsing is enabled and comments, instructions and whitespace are kept, so a
            // round trip through ParseXml keeps these nodes. The given resolver is used to fetch
            // external DTDs.
            XmlReaderSettings settings = new XmlReaderSettings
            {
                ConformanceLevel = ConformanceLevel.Auto,
                DtdProcessing = DtdProcessing.Parse,
                ValidationType = validationType,
                XmlResolver = xmlResolver,
                IgnoreComments = false,
                IgnoreProcessingInstructions = false,
                IgnoreWhitespace = false,
                CloseInput = closeInput
            };
            return settings;
        }

        #endregion Public methods
    }

    /// <summary>
    /// These are the structural and behavioral results from the content under parsing.
    /// </summary>
    public class IshXmlParsingResults
    {
        /// <summary>
        /// It a good start to set the strings to string.Empty otherwise they will be null at default.
        /// </summary>
        public IshXmlParsingResults()
        {
            // Both strings start empty rather than null, so string checks work on results from
            // documents with no doctype.
            OriginalDTDSystemId = string.Empty;
            ResolvedDTDSystemId = string.Empty;
        }

        /// <summary>
        /// True if the content under parsing has conditional attributes
        /// </summary>
        public bool HasConditions { get; set; }

        /// <summary>
        /// True id the content under parsing has a DTD declaration
        /// </summary>
        public bool HasDTD { get; set; }

        /// <summary>
        /// False if the DTD from the content could not be resovled to a known valid version
        /// </summary>
        public bool HasValidDTD { get; set; }

        /// <summary>
        /// True if there was a DTD replacement
        /// </summary>
        public bool IsDTDReplaced { get; set; }

        /// <summary>
        /// Original DTD system ID
        /// </summary>
        public string OriginalDTDSystemId { get; set; }

        /// <summary>
        /// Resolved DTD URI Location
        /// </summary>
        public string ResolvedDTDSystemId { get; set; }
    }
}
