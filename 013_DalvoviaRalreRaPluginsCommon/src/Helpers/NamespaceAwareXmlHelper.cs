using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Dalvovia.RalreRa.Plugins.Common.Helpers
{
    /// <summary>
    /// Provides several helper methods to deal with XML that is namespace unaware.  Namespace awareness
    /// in FrameMaker requires you to build a DTD in every XML file in order to specify the
    /// schema location.  We do not have a DTD for every schema and adding one to every XML file
    /// isn't feasable.  The methods in this class read and rewrite XML documents through
    /// XmlTextReader and XmlTextWriter with namespace processing turned off
    /// </summary>
    public static class NamespaceAwareXmlHelper
    {
        public const int StreamReaderWriterBufferSize = 4096;

        /// <summary>
        /// Uses the System.Xml.XmlTextReader to read an XML fragment from the input stream and write it
        /// to the output stream.  Regular expressions are not recommended for processing Xml.
        /// </summary>
        /// <param name="input">the input stream</param>
        /// <param name="output">the output stream</param>
        /// <param name="outputEncoding">
        /// the encoding to use when writing text that was explicitly encoded as an entity
        /// e.g. you can't write &amp;#price; with UTF-8 so we need to appropriately encode the value
        /// as a byte[] or string and then use the XmlTextReader to write out the encoded value
        /// instead of relying on FileStream/MemoryStream to encode it for NTFS
        /// </param>
        /// <param name="xmlResolver">
        /// we'll let the caller tell us how to try to resolve
        /// unknown entities so we can fall back to the RalreRa store schemes when we don't
        /// know how to resolve off of the file system or http
        /// </param>
        /// <param name="processMethod">
        /// After we've created the input reader, output writer, and set up the reader parameters
        /// allow the caller to do processing with them
        /// </param>
        public static void RewriteXmlUsingTextReaderWriter(Stream input, Stream output, Encoding outputEncoding, XmlResolver xmlResolver, Action<XmlTextReader, XmlTextWriter> processMethod)
        {
            // The wrappers keep the caller's streams open. Disposing the reader and writer only
            // flushes them into the streams, and the caller still owns and disposes the streams.
            using (NonClosingStreamWrapper inputStream = new NonClosingStreamWrapper(input))
            using (NonClosingStreamWrapper outputStream = new NonClosingStreamWrapper(output))
            using (XmlTextReader xmlReader = new XmlTextReader(inputStream))
            {
                // The settings must be set before the first Read, because the reader does not
                // parse anything until then.
                SetupReaderSettings(xmlReader, xmlResolver);
                // XmlTextWriter writes no XML declaration by itself. processMethod must write one
                // if it is needed, for example through WriteXmlDeclaration with the same
                // outputEncoding, so the declared and actual encodings agree.
                using (XmlTextWriter xmlWriter = new XmlTextWriter(outputStream, outputEncoding))
                {
                    // output elements and attributes which specify unknown namespaces unchanged
                    // if we don't turn this property off and FM encounters namespace qualified elements it
                    // crashes
                    xmlWriter.Namespaces = false;

                    // Call the delegate
                    processMethod(xmlReader, xmlWriter);
                }

            }
        }


        /// <summary>
        /// Uses the System.Xml.XmlReader to read an XML fragment from the input stream and write it
        /// to the output stream.  Preserves whitespace found in the input stream and writes with the
        /// encoding of the <paramref name="input"/> <see cref="System.IO.Stream"/> parameter.
        /// </summary>
        /// <param name="input">the input stream</param>
        /// <param name="output">the output stream</param>
        /// <param name="xmlResolver">
        /// we'll let the caller tell us how to try to resolve
        /// unknown entities so we can fall back to the RalreRa store schemes when we don't
        /// know how to resolve off of the file system or http
        /// </param>
        /// <param name="processMethod">
        /// After we've created the input reader, output writer, and set up the reader parameters
        /// allow the caller to do processing with them
        /// </param>
        public static void RewriteXmlUsingTextReaderWriter(Stream input, Stream output, XmlResolver xmlResolver, Action<XmlTextReader, XmlTextWriter> processMethod)
        {
            using (NonClosingStreamWrapper inputStream = new NonClosingStreamWrapper(input))
            using (NonClosingStreamWrapper outputStream = new NonClosingStreamWrapper(output))
            using (XmlTextReader xmlReader = new XmlTextReader(inputStream))
            {
                // The one Read below is needed before the writer is created, because
                // xmlReader.Encoding is only known after reading has started. processMethod
                // therefore receives a reader that has already consumed one node and must handle
                // the current node before calling Read again.
                SetupReaderSettings(xmlReader, xmlResolver);

                // advance once, which moves from the XmlDeclaration node to the next node, usually a DOCTYPE
                xmlReader.Read();

                // Actually write the encoding pulled in from the stream metadata
                using (XmlTextWriter xmlWriter = new XmlTextWriter(outputStream, xmlReader.Encoding))
                {
                    // output elements and attributes which specify unknown namespaces unchanged
                    // if we don't turn this property off and FM encounters namespace qualified elements it
                    // crashes
                    xmlWriter.Namespaces = false;

                    // Call the delegate
                    processMethod(xmlReader, xmlWriter);
                }

            }
        }


        /// <summary>
        /// Uses the System.Xml.XmlReader to read an XML document from the file system without 
        /// writing it to an output stream.  Preserves whitespace found in the input stream and
        /// uses the <see cref="XmlResolver"/> to resolve external references
        /// </summary>
        /// <param name="filePath">the file to read</param>
        /// <param name="xmlResolver">
        /// we'll let the caller tell us how to try to resolve
        /// unknown entities so we can fall back to the RalreRa store schemes when we don't
        /// know how to resolve off of the file system or http
        /// </param>
        /// <param name="processMethod">
        /// After we've created the input reader, output writer, and set up the reader parameters
        /// allow the caller to do processing with them
        /// </param>
        public static void ReadXmlUsingTextReader(string filePath, XmlResolver xmlResolver, Action<XmlTextReader> processMethod)
        {
            // The file is opened read-only and closed as soon as processMethod returns, so the
            // reader must not be kept or used after the callback.
            using (System.IO.FileStream inputStream = System.IO.File.OpenRead(filePath))
            using (XmlTextReader reader = new XmlTextReader(inputStream))
            {
                SetupReaderSettings(reader, xmlResolver);

                // Call the delegate
                processMethod(reader);
            }
        }

        /// <summary>
        /// writes the processing instruction with the version, encoding, and even standalone attributes provided
        /// </summary>
        /// <param name="encoding">The desired encoding</param>
        /// <param name="xmlReader">Source of version, encoding, and standalone attribute knowledge</param>
        /// <param name="xmlWriter">The desired destination of the xml declaration</param>
        public static void WriteXmlDeclaration(Encoding encoding, XmlReader xmlReader, XmlWriter xmlWriter)
        {
            // The reader must be positioned on the XmlDeclaration node. Name is then "xml", and
            // version and standalone are read from the declaration's pseudo-attributes.
            string target = xmlReader.Name;
            string version = xmlReader.GetAttribute("version");
            string standalone = xmlReader.GetAttribute("standalone");
            // The declared encoding comes from the parameter, not from the source declaration, so
            // it matches the bytes the writer actually produces. For example: version="1.0"
            // encoding="UTF-8" standalone="yes".
            string encodingValue = GetEncodingValue(encoding);

            string data = @"version=""" + version + @""" encoding=""" + encodingValue + @"""";
            // standalone is written only when the source declaration had it.
            if (!string.IsNullOrEmpty(standalone))
            {
                data += @" standalone=""" + standalone + @"""";
            }
            xmlWriter.WriteProcessingInstruction(target, data);
        }

        private static string GetEncodingValue(Encoding encoding)
        {
            // Matching uses Encoding.Equals against these three instances, not the encoding name.
            // Any other encoding, such as ASCII or Latin-1, throws.
            if (Equals(encoding, Encoding.Unicode) || Equals(encoding, Encoding.BigEndianUnicode))
                return "UTF-16";
            if (Equals(encoding, Encoding.UTF8))
                return "UTF-8";

            throw new NotSupportedException($"Encoding '{encoding.EncodingName}' is not supported. Only UTF-16 and UTF-8 encodings are supported.");
        }

        /// <summary>
        /// Used for both types of rewrites performed here.  There are certain settings which are
        /// required regardless of how data will be read.
        /// </summary>
        private static void SetupReaderSettings(System.Xml.XmlTextReader xmlReader, XmlResolver xmlResolver)
        {
            // don't parse XML Namespaces (we'll rip it out anyway prior to passing control to FM)
            // it causes br tags to be fully qualified in the output which is definitely not what we want
            xmlReader.Namespaces = false;

            // perform the write by accepting all data from the reader, including whitespace
            xmlReader.WhitespaceHandling = WhitespaceHandling.All;

            // expand character entities only, general entities are kept as entity references
            xmlReader.EntityHandling = EntityHandling.ExpandCharEntities;

            // turn off checks for data normalization, this will cause XmlTextReader
            // to raise errors when it encounters certain named entities (like &nbsp;) only
            // used when the Normalization property is set to true.
            xmlReader.Normalization = false;

            // parse the DTD, external references are resolved through the resolver
            xmlReader.DtdProcessing = DtdProcessing.Parse;

            // Specify that any external references that otherwise point to the file system or further remote resources
            // are resolved through the given resolver
            // this can be null if we're unable to resolve anything based on our url scheme tests
            xmlReader.XmlResolver = xmlResolver;
        }
    }

    #region NonClosingStreamWrapper

    /// <summary>
    /// Provides a wrapper around an existing stream to prevent actual closing of the base stream,
    /// only flushing it.  Reusable in other situations
    /// </summary>
    public sealed class NonClosingStreamWrapper : Stream
    {
        /// <summary>
        /// Gets the stream that was passed to the constructor.
        /// </summary>
        public Stream BaseStream { get; }

        /// <summary>
        /// Constructs a wrapper around an existing stream to make closing and disposal operations benign
        /// </summary>
        public NonClosingStreamWrapper(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException("stream");
            this.BaseStream = stream;
        }

        /// <summary>
        /// Once closed, every member except Close throws InvalidOperationException and the Can*
        /// properties report false. Code holding the wrapper cannot reach the base stream after its
        /// using block ends.
        /// </summary>
        private bool closed;
        private void CheckClosed()
        {
            if (closed) throw new InvalidOperationException("Wrapper has been closed or disposed");
        }


        public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            CheckClosed();
            return BaseStream.BeginRead(buffer, offset, count, callback, state);
        }

        public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            CheckClosed();
            return BaseStream.BeginWrite(buffer, offset, count, callback, state);
        }

        public override bool CanRead => !closed && BaseStream.CanRead;

        public override bool CanSeek => !closed && BaseStream.CanSeek;

        public override bool CanWrite => !closed && BaseStream.CanWrite;

        /// <summary>
        /// Stream.Dispose routes here, so disposing the wrapper only flushes the base stream.
        /// Calling it again does nothing.
        /// </summary>
        public override void Close()
        {
            // If Flush throws, closed stays false and the wrapper remains usable.
            if (!closed) BaseStream.Flush();
            closed = true;
        }

        public override int EndRead(IAsyncResult asyncResult)
        {
            CheckClosed();
            return BaseStream.EndRead(asyncResult);
        }

        public override void EndWrite(IAsyncResult asyncResult)
        {
            CheckClosed();
            BaseStream.EndWrite(asyncResult);
        }

        public override void Flush()
        {
            CheckClosed();
            BaseStream.Flush();
        }

        /// <summary>
        /// Lifetime leases are refused, so the wrapper cannot act as a remoting object.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            throw new NotSupportedException();
        }

        public override long Length
        {
            get
            {
                CheckClosed();
                return BaseStream.Length;
            }
        }

        public override long Position
        {
            get
            {
                CheckClosed();
                return BaseStream.Position;
            }
            set
            {
                CheckClosed();
                BaseStream.Position = value;
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckClosed();
            return BaseStream.Read(buffer, offset, count);
        }

        public override int ReadByte()
        {
            CheckClosed();
            return BaseStream.ReadByte();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            CheckClosed();
            return BaseStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            CheckClosed();
            BaseStream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            CheckClosed();
            BaseStream.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            CheckClosed();
            BaseStream.WriteByte(value);
        }
    }
    #endregion
}
