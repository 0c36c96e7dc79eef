/*
 * Reads XML streams for document objects using two reader settings, both built once per instance.
 * One wraps XmlDummyResolverUsingCatalog with the project's XML catalog file, and the other wraps
 * the project's configured resolver. LoadXmlDocument parses with the configured resolver.
 * Identifier reading and processing-instruction validation try the XmlDummyResolverUsingCatalog
 * settings first and fall back to the configured ones.
 */
using System.IO;
using System.Xml;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Business.Helpers.DocumentObject
{
    public class XmlProcessing
    {
        internal XmlResolver XmlResolver { get; private set; }

        internal XmlReaderSettings XmlDummyReaderSettings { get; private set; }

        internal XmlReaderSettings XmlReaderSettings { get; private set; }

        public XmlProcessing()
        {
            XmlResolver = ProjectConfiguration.Current.XmlResolver;
            XmlDummyReaderSettings = IshXmlParser.GetXmlReaderSettings(new XmlDummyResolverUsingCatalog(ProjectConfiguration.Current.XMLCatalogFile), ValidationType.None, false);
            XmlReaderSettings = IshXmlParser.GetXmlReaderSettings(XmlResolver, ValidationType.None, false);
        }

        /// <summary>
        /// The stream must be seekable, since it is rewound to position 0 before parsing.
        /// Whitespace is preserved, so the loaded document keeps its original text layout.
        /// </summary>
        public XmlDocument LoadXmlDocument(System.IO.Stream stream)
        {
            if (stream == null)
            {
                throw new RequiredParameterNotFoundException("stream", "");
            }
            var xmlDocument = new System.Xml.XmlDocument {PreserveWhitespace = true};
            stream.Position = 0;
            xmlDocument.XmlResolver = XmlResolver;
            using (var reader = System.Xml.XmlReader.Create(stream, XmlReaderSettings))
            {
                xmlDocument.Load(reader);
            }

            return xmlDocument;
        }

        /// <summary>
        /// Any exception from the first attempt, whatever its cause, triggers a second read from
        /// position 0 with the configured resolver; an exception from that retry reaches the
        /// caller.
        /// </summary>
        public void GetRalreRaIdentifiers(System.IO.Stream stream, out string logicalId, out string version, out string language, out string sourceLanguage)
        {
            if (stream == null)
            {
                throw new RequiredParameterNotFoundException("stream", "");
            }
            // currently xml entities must be resolved as it uses MSXML underwater for malicous xml protection; to keep same behavior as SaveFile.
            try
            {
                stream.Position = 0;

                IshProcessingInstruction.GetRalreRaIdentifiers(stream, XmlDummyReaderSettings, out logicalId, out version, out language, out sourceLanguage);
            }
            catch
            {
                // The first attempt may have advanced the stream, so it is rewound before the
                // retry.
                stream.Position = 0;

                IshProcessingInstruction.GetRalreRaIdentifiers(stream, XmlReaderSettings, out logicalId, out version, out language, out sourceLanguage);
            }
        }

        /// <summary>
        /// Checks the stream's identifiers against the object's logical id, version number,
        /// document language and source language, using the same try-then-retry pattern. The stream
        /// returned is whatever IshProcessingInstruction returns for the attempt that succeeds.
        /// </summary>
        internal Stream ValidateProcessingInstruction(Stream stream, ComponentObject componentObject)
        {
            if (stream == null)
            {
                throw new RequiredParameterNotFoundException("stream", "");
            }
            if (componentObject == null)
            {
                throw new ObjectNotInitializedException("object", "componentObject");
            }

            // currently xml entities must be resolved as it uses MSXML underwater for malicous xml protection; to keep same behavior as SaveFile.
            try
            {
                stream.Position = 0;

                return IshProcessingInstruction.ValidateProcessingInstruction(stream, XmlDummyReaderSettings,
                    componentObject.LogicalId, componentObject.VersionNumber.ToString(),
                    componentObject.DocumentLanguage, componentObject.SourceLanguage);
            }
            catch
            {
                stream.Position = 0;

                return IshProcessingInstruction.ValidateProcessingInstruction(stream, XmlReaderSettings,
                    componentObject.LogicalId, componentObject.VersionNumber.ToString(),
                    componentObject.DocumentLanguage, componentObject.SourceLanguage);
            }
        }
    }
}
