/*
 * Extension methods that convert between streams and whitespace-preserving XmlDocument instances,
 * using a resolver that the static XmlResolver property can override.
 */
using System.Xml;
using System.Xml.Xsl;
using System.IO;
using System.Xml.XPath;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Plugins.Host
{
    public static class ContentConverter
    {
        private static readonly ILogService _logService = LogService.Create();

        public static XmlResolver? XmlResolver { get; set; }
        private static XmlResolver? GetXmlResolver()
        {
            // When the static property is set, it takes precedence over the project
            // configuration's resolver for all callers.
            return XmlResolver ?? (XmlResolver)ProjectConfiguration.Current.XmlResolver;
        }

        public static XmlDocument ToXmlDocument(this Stream stream)
        {
            XmlDocument xmlDoc;

            // Rewinds first, so the stream must be seekable; it is closed after loading, so the
            // caller cannot reuse it.
            stream.Position = 0;
            xmlDoc = new XmlDocument { PreserveWhitespace = true };
            // Reader settings come from IshXmlParser with validation turned off.
            XmlReaderSettings settings = IshXmlParser.GetXmlReaderSettings(GetXmlResolver(), ValidationType.None, false);
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                xmlDoc.Load(reader);
            }
            stream.Close();

            _logService.Debug("Document converted from stream to xml");

            return xmlDoc;
        }

        public static Stream ToStream(this XmlDocument document)
        {
            if (document.FirstChild is XmlDeclaration xmlDecl)
            {
                // Rewrites the input document's declaration to agree with the UTF-16 bytes the
                // writer produces, which changes the caller's document.
                xmlDecl.Encoding = "UTF-16";
            }

            MemoryStream stream = new MemoryStream();

            // Using XmlWriter, xml-conformant line-breaks,indention,\n, could be added or removed depending ... (XmlWriterSettings).
            var settings = new XmlWriterSettings { Encoding = System.Text.Encoding.Unicode };


            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                document.WriteTo(writer);
            }

            // Rewound so readers start at the beginning of the written XML.
            stream.Position = 0;

            _logService.Debug("Document converted from xml to stream");

            return new ReadOnlyStream(stream);
        }
    }
}
