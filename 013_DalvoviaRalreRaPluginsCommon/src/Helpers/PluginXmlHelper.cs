/*
 * Loads an XML document from a byte array using reader settings built by GetXmlReaderSettings.
 * Those settings parse DTDs, resolve external references only through the given resolver, and keep
 * whitespace, comments and processing instructions. A null resolver therefore leaves external
 * references unresolved.
 */
using System.IO;
using System.Xml;

namespace Dalvovia.RalreRa.Plugins.Common.Helpers
{
    public class PluginXmlHelper
    {
        public static XmlDocument LoadXmlDocument(byte[] data, XmlResolver xmlResolver)
        {
            var document = new XmlDocument();
            // The stream is read-only and wraps the caller's array.
            using (var stream = new MemoryStream(data, false))
            {
                stream.Position = 0;
                // No validation is requested. Input is not closed by the reader, and the enclosing
                // using block disposes the stream.
                var readerSettings = GetXmlReaderSettings(xmlResolver, ValidationType.None, false);
                using (var reader = XmlReader.Create(stream, readerSettings))
                {
                    document.Load(reader);
                }
            }

            return document;
        }

        /// <summary>
        /// Creates reader settings that parse DTDs and resolve external references only through the given resolver
        /// </summary>
        public static XmlReaderSettings GetXmlReaderSettings(XmlResolver xmlResolver, ValidationType validationType, bool closeInput)
        {
            // Auto conformance lets the reader accept documents or fragments. XmlDocument.Load
            // still rejects a fragment that has more than one root element.
            return new XmlReaderSettings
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
        }
    }
}
