/*
 * Reads, checks, inserts and strips the "ish" processing instruction, whose pseudo-attributes
 * carry a logical id, a version, a language and an optional source language. The stream methods
 * first call GetProcessingInstruction, which rewinds the stream and scans it for the single such
 * instruction. They then call GetProcessingInstructionIdentifiers, which parses that instruction's
 * text into the four values. ValidateProcessingInstruction compares those values with the expected
 * ones, or, when no instruction is found, has AddProcessingInstruction write a copy that contains
 * one. The rewriting methods return a new UTF-16 MemoryStream whose declaration encoding is
 * rewritten to match, so callers must continue with the returned stream.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.Utilities.Common
{
    /// <summary>
    /// Works with the RalreRa processing instruction for the RalreRa conrefs.
    /// </summary>
    public static class IshProcessingInstruction
    {
        #region Constants

        /// <summary>
        /// Gets a the <see cref="IshProcessingInstruction"/> value.
        /// </summary>
        public const string RalreRaProcessingInstruction = "ish";

        /// <summary>
        /// Gets a the <see cref="IshProcessingInstruction"/> value.
        /// </summary>
        private const string IshReferenceAttributeName = "ishref";

        /// <summary>
        /// Gets a the <see cref="IshProcessingInstruction"/> value.
        /// </summary>
        private const string VersionAttributeName = "version";

        /// <summary>
        /// Gets a the <see cref="IshProcessingInstruction"/> value.
        /// </summary>
        private const string LanguageAttributeName = "lang";

        /// <summary>
        /// Gets a the <see cref="IshProcessingInstruction"/> value.
        /// </summary>
        private const string SourceLanguageAttributeName = "srclng";

        #endregion

        #region Public methods

        /// <summary>
        /// Throws when the stream has no instruction or only an empty one, when it has more than
        /// one, or when a required attribute is absent or empty. The settings must not close the
        /// input, because the stream is used again after the reader is disposed.
        /// </summary>
        public static void GetRalreRaIdentifiers(Stream stream, XmlReaderSettings xmlReaderSettings, out string logicalId, out string version, out string language, out string sourceLanguage)
        {
            if (stream == null)
            {
                throw new RequiredParameterNotFoundException("stream", "");
            }
            string processingInstruction = GetProcessingInstruction(stream, xmlReaderSettings);
            if (string.IsNullOrEmpty(processingInstruction))
            {
                throw new MissingProcessingInstructionException(IshProcessingInstruction.RalreRaProcessingInstruction);
            }
            GetProcessingInstructionIdentifiers(processingInstruction, out logicalId, out version, out language, out sourceLanguage);
            // The stream is rewound only on success; after an exception its position is left
            // wherever reading stopped.
            stream.Position = 0L;
        }

        /// <summary>
        /// Works on a document that is already loaded, so no stream position is involved. The XPath
        /// literal 'ish' must stay in step with RalreRaProcessingInstruction, and exactly one
        /// instruction must exist.
        /// </summary>
        public static void GetRalreRaIdentifiers(XmlDocument xml, out string logicalId, out string version, out string language, out string sourceLanguage)
        {
            if (xml == null)
            {
                throw new RequiredParameterNotFoundException("xml", "");
            }
            XmlNodeList processingInstructions = xml.SelectNodes("//processing-instruction()[name()='ish']");
            if (processingInstructions.Count < 1)
            {
                throw new MissingProcessingInstructionException("");
            }
            if (processingInstructions.Count > 1)
            {
                throw new ExtraProcessingInstructionException("");
            }
            // For a processing instruction node, InnerText is its data, that is, the text after
            // the target name.
            string processingInstruction = processingInstructions[0].InnerText;
            if (string.IsNullOrEmpty(processingInstruction))
            {
                throw new MissingProcessingInstructionException(IshProcessingInstruction.RalreRaProcessingInstruction);
            }
            GetProcessingInstructionIdentifiers(processingInstruction, out logicalId, out version, out language, out sourceLanguage);
        }

        /// <summary>
        /// Returns the same stream, rewound, when the stored values match, or a new MemoryStream
        /// with the instruction inserted when there is none. Values are compared by exact ordinal
        /// equality, so a difference in case or whitespace throws.
        /// </summary>
        public static Stream ValidateProcessingInstruction(Stream stream, XmlReaderSettings xmlReaderSettings, string logicalId, string version, string language, string sourceLanguage)
        {
            if (stream == null)
            {
                throw new RequiredParameterNotFoundException("stream", "");
            }
            string processingInstruction = GetProcessingInstruction(stream, xmlReaderSettings);
            if (string.IsNullOrEmpty(processingInstruction))
            {
                return AddProcessingInstruction(stream, xmlReaderSettings, logicalId, version, language, sourceLanguage);
            }
            // A missing srclng comes back as an empty string, so a caller that expects no source
            // language must pass string.Empty rather than null.
            GetProcessingInstructionIdentifiers(processingInstruction, out string pLogicalId, out string pVersion, out string pLanguage, out string pSourceLanguage);
            if (pLogicalId != logicalId)
            {
                // The fields are checked in order: logical id, version, language, then source
                // language. The first mismatch throws, naming that attribute and the expected
                // value.
                throw new InvalidProcessingInstructionException(IshProcessingInstruction.IshReferenceAttributeName, logicalId);
            }
            if (pVersion != version)
            {
                throw new InvalidProcessingInstructionException(VersionAttributeName, version);
            }
            if (pLanguage != language)
            {
                throw new InvalidProcessingInstructionException(LanguageAttributeName, language);
            }
            if (pSourceLanguage != sourceLanguage)
            {
                throw new InvalidProcessingInstructionException(SourceLanguageAttributeName, sourceLanguage);
            }
            stream.Position = 0L;
            return stream;
        }

        /// <summary>
        /// Reading starts at the input's current position, which is not reset first. Afterwards the
        /// input is left where the reader stopped.
        /// </summary>
        public static Stream RemoveProcessingInstruction(Stream stream, XmlReaderSettings xmlReaderSettings)
        {
            if (stream == null)
            {
                throw new RequiredParameterNotFoundException("stream", "");
            }
            MemoryStream newStream = new MemoryStream();
            using (XmlReader xmlReader = XmlReader.Create(stream, xmlReaderSettings))
            {
                // With CloseOutput false, newStream stays open after the writer is disposed.
                // Encoding.Unicode makes the output UTF-16, which is why the declaration is
                // rewritten to say so.
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings() { CloseOutput = false, Encoding = Encoding.Unicode };
                using (XmlWriter xmlWriter = XmlWriter.Create(newStream, xmlWriterSettings))
                {
                    // Every branch of the loop must advance the reader, through Read,
                    // ChangeToUnicodeXmlDeclaration or WriteNode; otherwise the loop never ends.
                    xmlReader.Read();
                    while (!xmlReader.EOF)
                    {
                        if (xmlReader.NodeType == XmlNodeType.ProcessingInstruction && xmlReader.Name == IshProcessingInstruction.RalreRaProcessingInstruction)
                        {
                            xmlReader.Read();
                            continue;
                        }
                        if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                        {
                            ChangeToUnicodeXmlDeclaration(xmlReader, xmlWriter);
                            continue;
                        }
                        // WriteNode copies an element together with its whole subtree, so ish
                        // instructions inside the root element are copied, not removed. With
                        // defattr false, attributes that the reader reports as defaults are left
                        // out.
                        xmlWriter.WriteNode(xmlReader, defattr: false);
                    }
                    xmlWriter.Flush();
                }
            }
            newStream.Position = 0L;
            return newStream;
        }

        /// <summary>
        /// Splits the declaration text on spaces and, in the encoding part, keeps the first ten
        /// characters and the last one around the new value. For example, encoding="utf-8" becomes
        /// encoding="UTF-16". There must be no spaces around '=', because a shorter part makes
        /// Substring throw. This method also advances the reader, so callers must not call Read
        /// again.
        /// </summary>
        public static void ChangeToUnicodeXmlDeclaration(XmlReader xmlReader, XmlWriter xmlWriter)
        {
            string[] parts = xmlReader.Value.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int index = 0; index < parts.Length; index++)
            {
                string part = parts[index];
                if (part.ToLower().StartsWith("encoding"))
                {
                    string preString = part.Substring(0, 10);
                    string postString = part.Substring(part.Length - 1);
                    parts[index] = preString + "UTF-16" + postString;
                }
            }
            xmlWriter.WriteProcessingInstruction(xmlReader.Name, string.Join(" ", parts));
            xmlReader.Read();
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Reads every node, including those inside elements, and returns the instruction's text,
        /// or null when there is none. The stream is left at the end of the reader's input.
        /// </summary>
        private static string GetProcessingInstruction(Stream stream, XmlReaderSettings xmlReaderSettings)
        {
            string processingInstruction = null;
            stream.Position = 0L;
            try
            {
                using (XmlReader xmlReader = XmlReader.Create(stream, xmlReaderSettings))
                {
                    xmlReader.Read();
                    while (!xmlReader.EOF)
                    {
                        if (xmlReader.NodeType == XmlNodeType.ProcessingInstruction && xmlReader.Name == IshProcessingInstruction.RalreRaProcessingInstruction)
                        {
                            // A second instruction is only detected after a non-empty first one.
                            // Because this throw sits inside the try, callers receive it wrapped
                            // as XMLParseErrorException.
                            if (!string.IsNullOrEmpty(processingInstruction))
                            {
                                throw new ExtraProcessingInstructionException("");
                            }
                            processingInstruction = xmlReader.Value;
                        }
                        xmlReader.Read();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new XMLParseErrorException("Data", ex.Message);
            }
            return processingInstruction;
        }

        /// <summary>
        /// Parses the text by placing it as attributes on a dummy element x. For example,
        /// ishref="T1" version="2" lang="en" yields T1, 2, en and an empty source language.
        /// Unquoted values or a repeated attribute name make the parse fail.
        /// </summary>
        private static void GetProcessingInstructionIdentifiers(string processingInstruction, out string logicalId, out string version, out string language, out string sourceLanguage)
        {
            XElement xml;
            try
            {
                xml = XElement.Parse("<x " + processingInstruction + " />");
            }
            catch (Exception ex)
            {
                throw new InvalidProcessingInstructionException(ex, "Data", processingInstruction);
            }
            // ishref, version and lang are required and must be non-empty; they are checked in
            // that order.
            if (xml.Attribute(IshProcessingInstruction.IshReferenceAttributeName) == null)
            {
                throw new MissingProcessingInstructionException(IshProcessingInstruction.IshReferenceAttributeName);
            }
            logicalId = xml.Attribute(IshProcessingInstruction.IshReferenceAttributeName).Value;
            if (string.IsNullOrEmpty(logicalId))
            {
                throw new MissingProcessingInstructionException(IshProcessingInstruction.IshReferenceAttributeName);
            }
            if (xml.Attribute(IshProcessingInstruction.VersionAttributeName) == null)
            {
                throw new MissingProcessingInstructionException(IshProcessingInstruction.VersionAttributeName);
            }
            version = xml.Attribute(IshProcessingInstruction.VersionAttributeName).Value;
            if (string.IsNullOrEmpty(version))
            {
                throw new MissingProcessingInstructionException(IshProcessingInstruction.VersionAttributeName);
            }
            if (xml.Attribute(IshProcessingInstruction.LanguageAttributeName) == null)
            {
                throw new MissingProcessingInstructionException(IshProcessingInstruction.LanguageAttributeName);
            }
            language = xml.Attribute(IshProcessingInstruction.LanguageAttributeName).Value;
            if (string.IsNullOrEmpty(language))
            {
                throw new MissingProcessingInstructionException(IshProcessingInstruction.LanguageAttributeName);
            }
            // An absent srclng gives an empty string, never null.
            sourceLanguage = string.Empty;
            if (xml.Attribute(IshProcessingInstruction.SourceLanguageAttributeName) != null)
            {
                sourceLanguage = xml.Attribute(IshProcessingInstruction.SourceLanguageAttributeName).Value;
            }
            return;
        }

        /// <summary>
        /// Places each value as it is between double quotes, and adds srclng only when a source
        /// language is given.
        /// </summary>
        private static Stream AddProcessingInstruction(Stream stream, XmlReaderSettings xmlReaderSettings, string logicalId, string version, string language, string sourceLanguage)
        {
            string processingInstruction = "ishref=\"" + logicalId + "\" version=\"" + version + "\" lang=\"" + language + "\"";
            if (!string.IsNullOrEmpty(sourceLanguage))
            {
                processingInstruction = processingInstruction + " srclng=\"" + sourceLanguage + "\"";
            }
            MemoryStream newStream = new MemoryStream();
            // The stream must be rewound here because GetProcessingInstruction left it at its end.
            stream.Position = 0L;
            using (XmlReader xmlReader = XmlReader.Create(stream, xmlReaderSettings))
            {
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings() { CloseOutput = false, Encoding = Encoding.Unicode };
                bool processingInstructionWritten = false;
                using (XmlWriter xmlWriter = XmlWriter.Create(newStream, xmlWriterSettings))
                {
                    xmlReader.Read();
                    while (!xmlReader.EOF)
                    {
                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                // The instruction is written once, just before the first element.
                                // For example, the sequence declaration, DOCTYPE, root becomes
                                // declaration, DOCTYPE, ish, root.
                                if (!processingInstructionWritten)
                                {
                                    xmlWriter.WriteProcessingInstruction(IshProcessingInstruction.RalreRaProcessingInstruction, processingInstruction);
                                    processingInstructionWritten = true;
                                }
                                xmlWriter.WriteNode(xmlReader, defattr: false);
                                break;
                            case XmlNodeType.XmlDeclaration:
                                ChangeToUnicodeXmlDeclaration(xmlReader, xmlWriter);
                                break;
                            default:
                                xmlWriter.WriteNode(xmlReader, defattr: false);
                                break;
                        }
                    }
                    xmlWriter.Flush();
                }
            }
            newStream.Position = 0L;
            return newStream;
        }

        #endregion
    }
}
