using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;

namespace Dalvovia.Utilities.ChangeTracker
{
    /// <summary>
    /// Reads XML with XmlReader and feeds every node to DiffXMLData.Add in document order, with
    /// attributes right after their element.
    /// </summary>
    class ISHSaxParser
    {
        /// <summary>
        /// Detected encoding of the xml from first text content
        /// </summary>
        public Encoding Encoding { get; private set; }

        /// <summary>
        /// Create a new instance of <see cref="ISHSaxParser">XMLHandler</see> class
        /// </summary>
        public ISHSaxParser()
        {
            // UTF-16 by default. It is replaced by the encoding named in a parsed XML declaration
            // and is used when writing the empty document.
            this.Encoding = Encoding.Unicode;
        }
        /// <summary>
        /// Parse the given XML into <see cref="DiffXMLData">DiffXMLData</see> object
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="diffXMLData"></param>
        /// <returns><c>True</c> in case it is a new &#38; empty XML else <c>False</c></returns>
        public bool ParseXML(Stream stream, DiffXMLData diffXMLData, XmlResolver xmlResolver)
        {
            // DtdProcessing.Parse lets the reader report the DOCTYPE with its PUBLIC and SYSTEM
            // values. IgnoreWhitespace drops insignificant whitespace, while SignificantWhitespace
            // nodes still arrive.
            XmlReaderSettings readerSettings = new XmlReaderSettings()
            {
                DtdProcessing = DtdProcessing.Parse,
                CheckCharacters = false,
                CloseInput = true,
                ConformanceLevel = ConformanceLevel.Document,
                IgnoreWhitespace = true,
                IgnoreComments = false,
                IgnoreProcessingInstructions = false,
                ValidationType = ValidationType.None,
                ValidationFlags = XmlSchemaValidationFlags.None,
                XmlResolver = xmlResolver
            };

            bool isEmptyOrNewDocument;
            // The stream must support Length and Seek. A null stream, or one of two bytes or
            // fewer, counts as a new document.
            if (stream == null || (stream.Length <= 2))
            {
                isEmptyOrNewDocument = true;

                MemoryStream newXMLStream = new MemoryStream();

                using (newXMLStream)
                {
                    XmlWriterSettings writerSettings = new XmlWriterSettings
                    {
                        Encoding = this.Encoding
                    };
                    using (XmlWriter writer = XmlWriter.Create(newXMLStream, writerSettings))
                    {
                        writer.WriteStartDocument();
                    }

                    newXMLStream.Flush();

                    // To start the reader in the memorystream the cursor should also be at zero.
                    newXMLStream.Seek(0, SeekOrigin.Begin);
                    // Create the reader from the XML stream
                    using (XmlReader xmlReader = XmlReader.Create(newXMLStream, readerSettings))
                    {
                        // Only one Read is done. The generated document has a declaration but no
                        // root element, and in Document conformance the reader rejects a missing
                        // root on further reads.
                        xmlReader.Read();
                        this.ProcessNode(xmlReader, diffXMLData);
                    }
                }
            }
            else
            {
                isEmptyOrNewDocument = false;
                // Keep our stream open if an XMLReader was allocated in this function + reset the FilePointer back to 0.
                readerSettings.CloseInput = false;
                // Force the read at start with zero, Stream can be a different directstream per iteration
                // http://stackoverflow.com/questions/361484/difference-between-stream-position-and-seek
                stream.Flush();
                stream.Seek(0, SeekOrigin.Begin);
                using (XmlReader xmlReader = XmlReader.Create(stream, readerSettings))
                {
                    while (xmlReader.Read())
                    {
                        this.ProcessNode(xmlReader, diffXMLData);
                    }
                }
            }
            return isEmptyOrNewDocument;
        }

        /// <summary>
        /// Default attributes supplied by the DTD are skipped, so only attributes written in the
        /// source are compared. Each attribute sends its name node, then its value nodes from
        /// ReadAttributeValue. MoveToElement puts the reader back so the next Read continues after
        /// the element.
        /// </summary>
        private void ProcessAttributes(XmlReader xmlReader, DiffXMLData diffXMLData)
        {
            if (xmlReader.HasAttributes)
            {
                while (xmlReader.MoveToNextAttribute())
                {
                    if (!xmlReader.IsDefault)
                    {
                        do
                        {
                            this.ProcessNode(xmlReader, diffXMLData);
                        }
                        while (xmlReader.ReadAttributeValue());
                    }
                }
                xmlReader.MoveToElement();
            }
        }

        private void ProcessNode(XmlReader xmlReader, DiffXMLData diffXMLData)
        {
            switch (xmlReader.NodeType)
            {
                case XmlNodeType.EntityReference:
                case XmlNodeType.Entity:
                case XmlNodeType.Notation:
                case XmlNodeType.EndEntity:
                    // A reader reporting any of these node types aborts the parse.
                    throw new System.NotImplementedException();

                case XmlNodeType.SignificantWhitespace:
                    diffXMLData.Add(new DiffXMLLine(xmlReader.Value, xmlReader.NodeType, xmlReader.IsEmptyElement), xmlReader.Depth);
                    break;

                case XmlNodeType.DocumentType:
                    diffXMLData.Add(new DiffXMLLine(xmlReader.Name, xmlReader.NodeType, xmlReader.IsEmptyElement), xmlReader.Depth);
                    this.ProcessAttributes(xmlReader, diffXMLData);
                    // The DOCTYPE value follows as Text, and DiffXMLData.Add collects it while the
                    // DOCTYPE is pending.
                    diffXMLData.Add(new DiffXMLLine(xmlReader.Value, XmlNodeType.Text, xmlReader.IsEmptyElement), xmlReader.Depth);
                    break;

                case XmlNodeType.Attribute:
                case XmlNodeType.EndElement:
                    diffXMLData.Add(new DiffXMLLine(xmlReader.Name, xmlReader.NodeType, xmlReader.IsEmptyElement), xmlReader.Depth);
                    break;

                case XmlNodeType.Element:
                    diffXMLData.Add(new DiffXMLLine(xmlReader.Name, xmlReader.NodeType, xmlReader.IsEmptyElement), xmlReader.Depth);
                    // Empty elements below depth 0 get no end node here; DiffXMLData.Add injects
                    // their end tag when the next node arrives.
                    this.ProcessAttributes(xmlReader, diffXMLData);
                    #region XML Empty Element
                    // This element is defined as Empty so we need to add end element as well
                    // Can only be for our first line, because otherwise the Empty part is not validated by XMLSchema:
                    // Meaning an attribute can only occur on empty element
                    if ((xmlReader.NodeType == XmlNodeType.Element) && (xmlReader.IsEmptyElement) && (xmlReader.Depth == 0))
                        diffXMLData.Add(new DiffXMLLine(xmlReader.Name, XmlNodeType.EndElement, true), xmlReader.Depth);
                    #endregion
                    break;
                case XmlNodeType.CDATA:
                case XmlNodeType.Comment:
                case XmlNodeType.XmlDeclaration:
                    diffXMLData.Add(new DiffXMLLine(xmlReader.Value, xmlReader.NodeType, xmlReader.IsEmptyElement), xmlReader.Depth);
                    // Only an XML declaration reports an encoding pseudo-attribute.
                    // Encoding.GetEncoding throws on a name it does not know.
                    if (!string.IsNullOrEmpty(xmlReader.GetAttribute("encoding")))
                    {
                        this.Encoding = System.Text.Encoding.GetEncoding(xmlReader.GetAttribute("encoding"));
                    }
                    break;

                case XmlNodeType.Text:
                    // It is possible that the user created an XML with magic "pre-interpreted" xml chars/entities in their name, e.g. <diff>&lt;insert&gt;</diff>
                    // We apply the same magic/intepretation by XML to our the new XmlDocument, so we are also creating potentially invalid chars/entities
                    // Holy moly, we actually need to take this can of worms into account because the text could have been 'typed' into the file/stream once already (the original author), if we escape it here (like explained 1 line above) we are going to run into weird unexpected surprises
                    // Thus we need to create the document & 'set' the innertext as last step
                    var doc = this.CreateXmlDocument(xmlReader.Value);
                    // The InnerText/InnerXml round trip re-escapes markup characters: a reader
                    // value "a < b & c" becomes "a &lt; b &amp; c".
                    diffXMLData.Add(new DiffXMLLine(doc.DocumentElement.InnerXml, xmlReader.NodeType, xmlReader.IsEmptyElement), xmlReader.Depth);
                    break;

                case XmlNodeType.ProcessingInstruction:
                    diffXMLData.Add(new DiffXMLLine(xmlReader.Name + " " + xmlReader.Value, xmlReader.NodeType, xmlReader.IsEmptyElement), xmlReader.Depth);
                    break;
                case XmlNodeType.DocumentFragment:
                case XmlNodeType.Whitespace:
                    break;
                case XmlNodeType.Document:
                    diffXMLData.Add(new DiffXMLLine("", xmlReader.NodeType, xmlReader.IsEmptyElement), xmlReader.Depth);
                    break;
            }
        }

        private XmlDocument CreateXmlDocument(string value)
        {
            XmlDocument doc = new XmlDocument();
            // A throwaway root gives InnerText somewhere to go; only its escaped contents are
            // used.
            doc.LoadXml("<dummy/>");
            doc.DocumentElement.InnerText = value;
            return doc;
        }
    }
}
