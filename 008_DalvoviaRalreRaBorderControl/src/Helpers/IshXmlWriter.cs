/*
 * Builds an XML document in memory. The constructor chains an XmlWriter over a StringWriter over a
 * StringBuilder, the Write methods pass elements, attributes, text, raw markup and base64 stream
 * data to that XmlWriter, and ToString flushes and returns the text gathered so far. Close and
 * Dispose flush and close the writer once and set it to null, so Write calls must come before
 * them, while ToString still returns the text afterwards.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
namespace Dalvovia.RalreRa.BorderControl.Helpers
{
    public class IshXmlWriter : IDisposable
    {
        /// <summary>
        /// Number of bytes WriteData reads from the stream per chunk.
        /// </summary>
        private const int bufferSize = 4096;
        private StringBuilder _stringBuilder;
        private StringWriter _stringWriter;
        private XmlWriter _xmlWriter;
        private bool disposed; //initializes as false

        public IshXmlWriter(bool indent = false, Encoding encoding = null)
        {
            XmlWriterSettings xmlWriterSettings = InitializeXmlWriterSettings(indent, encoding);
            _stringBuilder = new StringBuilder();
            _stringWriter = new StringWriter(_stringBuilder);
            // The settings set CloseOutput, so closing this XmlWriter also closes the
            // StringWriter, and dropping the field reference on the next line leaves nothing open.
            _xmlWriter = XmlWriter.Create(_stringWriter, xmlWriterSettings);
            _stringWriter = null; // XmlWriter.Create sometimes delegates to StringWriter in case of Encoding==null
        }

        public void WriteStartElement(string localName)
        {
            _xmlWriter.WriteStartElement(localName);
        }

        public void WriteEndElement()
        {
            _xmlWriter.WriteEndElement();
        }

        public void WriteAttributeString(string localName, bool value)
        {
            // Writes lowercase "true" or "false", the XML Schema boolean form, not the "True" or
            // "False" that bool.ToString gives.
            if (value)
            {
                _xmlWriter.WriteAttributeString(localName, "true");
            }
            else
            {
                _xmlWriter.WriteAttributeString(localName, "false");
            }
        }

        public void WriteAttributeString(string localName, string value)
        {
            _xmlWriter.WriteAttributeString(localName, value);
        }

        public void WriteAttributeString(string prefix, string localName, string ns, string value)
        {
            _xmlWriter.WriteAttributeString(prefix, localName, ns, value);
        }

        public void WriteString(string text)
        {
            _xmlWriter.WriteString(text);
        }

        /// <summary>
        /// Writes the stream content base64 encoded inside a CDATA section, in chunks.
        /// </summary>
        public void WriteData(Stream stream)
        {
            byte[] buf = new byte[bufferSize];
            int len;
            // The CDATA markers are written raw because base64 output has only base64 characters,
            // so "]]>" cannot appear inside the section.
            _xmlWriter.WriteRaw("<![CDATA[");
            // Rewinds so the whole stream is written whatever was read from it before, which
            // requires a seekable stream.
            stream.Position = 0;
            // Disposing the BinaryReader also closes the passed stream, so callers cannot use it
            // after this call.
            using (var binaryReader = new BinaryReader(stream))
            {
                do
                {
                    // The loop goes on only while a read fills the buffer. A 5000-byte stream
                    // gives reads of 4096 and 904 and then stops. A stream of exactly 4096 bytes
                    // takes a second read of 0, which writes nothing.
                    len = binaryReader.Read(buf, 0, bufferSize);
                    _xmlWriter.WriteBase64(buf, 0, len);
                }
                while (bufferSize <= len);
            }

            _xmlWriter.WriteRaw("]]>");
        }

        /// <summary>
        /// Writes raw markup.
        /// </summary>
        public void WriteRaw(string data)
        {
            _xmlWriter.WriteRaw(data);
        }

        public void Close()
        {
            Dispose();
        }

        public override string ToString()
        {
            if (_xmlWriter != null)
            {
                // Flush pushes buffered output into the StringBuilder. After disposal the writer
                // is null, and the text flushed during Dispose is returned as it is.
                _xmlWriter.Flush();
            }
            return _stringBuilder.ToString();
        }

        private XmlWriterSettings InitializeXmlWriterSettings(bool indent = false, Encoding encoding = null)
        {
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Indent = indent;
            if (encoding != null)
            {
                xmlWriterSettings.Encoding = encoding;
            }
            xmlWriterSettings.CloseOutput = true;

            return xmlWriterSettings;
        }
        #region Disposable pattern implementation
        // Implementation of Dispose pattern.
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (_xmlWriter != null)
                    {
                        _xmlWriter.Flush();
                        _xmlWriter.Close();
                    }
                    if (_stringWriter != null)
                    {
                        _stringWriter.Flush();
                        _stringWriter.Dispose();
                    }
                    _stringWriter = null;
                    _xmlWriter = null;
                }
                finally
                {
                    // Set in finally so that a Close that throws still marks the object disposed,
                    // and later calls do nothing.
                    disposed = true;
                }
            }
        }

        ~IshXmlWriter() // C# destructor syntax for finalization code.
        {
            // Runs the same cleanup as Dispose(), since the disposing flag is never checked.
            Dispose(false);
        }

        /// <summary>
        /// Implement IDisposable.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); // Stop finalizer being called
        }
        #endregion
    }
}
