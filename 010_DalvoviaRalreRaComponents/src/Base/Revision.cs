/*
 * Gives a revision card its EDT, loaded lazily from EDTId and cached, plus an optional
 * ProductDefinition used when its content is read. OpenStream returns the stored database stream
 * unless the EDT type is EdtDts and either a product definition is set or a non-Unicode encoding
 * is asked for. In that case the XML is rewritten through EvaluateDocument into a new buffering
 * stream. EvaluateDocument either hands the reader and writer to the condition filter or copies
 * the nodes unchanged.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Components.Base {
    /// <summary>
    /// Object dealing with the revision card
    /// </summary>
    public abstract class Revision : DocumentCard {
        protected const int CopyDBToStreamBufferSize = 16384;
        /// <summary>
        /// Cached EDT, set by the internal constructor, by SetEdtDefinition or on the first EDT
        /// read.
        /// </summary>
        private EDT _edt;
        public EDT EDT {
            get {
                // With no cached EDT and no EDTId there is nothing to load, so reading EDT throws
                // ObjectNotInitializedException.
                if (_edt == null) {
                    if (!EDTId.HasValue) {
                        throw new ObjectNotInitializedException("", "EDT");
                    }
                    _edt = EDT.Get(this.EDTId.Value);
                }
                return _edt;
            }
        }
        public ProductDefinition ProductDefinition {
            get;
            set;
        }

        //When creating a new object
        protected Revision(LevelCard parentCard, long cardId, string element) : base(parentCard, cardId, element) {
        }

        //To refetch the object
        protected Revision(LevelCard parentCard, CardValue revision) : base(parentCard, revision) {
        }

        /// <summary>
        /// Caching the given EDT saves a later lookup by its CardId.
        /// </summary>
        internal Revision(LevelCard parentCard, EDT edt) : base(parentCard, edt.CardId) {
            _edt = edt;
        }

        public void SetEdtDefinition(EDT edt) {
            // The stored id is written only when it changes, but the cache is always replaced.
            if (edt.CardId != EDTId) {
                SetEdt(edt.CardId);
            }
            _edt = edt;
        }

        #region Is 'initialized' methods

        /// <summary>
        /// Tells only whether an EDT object is cached; EDTId may be set while this returns false.
        /// </summary>
        public bool IsEDTInitialized() {
            if (_edt == null) {
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Opens the content; XML content is evaluated into the given encoding when needed
        /// </summary>
        public Stream OpenStream(Encoding encoding) {
            if (EDT.Type == EDTType.EdtDts) {
                // EDT content asked for as Encoding.Unicode with no product definition is returned
                // raw, without parsing.
                if (ProductDefinition != null || !encoding.Equals(Encoding.Unicode)) {
#pragma warning disable CA2000 // Dispose objects before losing scope
                    // The caller owns and must dispose the returned buffer; the XmlWriter is
                    // created with default settings, which leave it open.
                    Stream evaluatedDocumentMemoryStream = new StreamHelper(null).CreateBufferingStream();
                    using (DatabaseStream ds = GetStream()) {
                        Revision.EvaluateDocument(ds.Stream, evaluatedDocumentMemoryStream, encoding, ProductDefinition);
                    }
                    return evaluatedDocumentMemoryStream;
#pragma warning restore CA2000 // Dispose objects before losing scope
                }
            }
            return GetStream();
        }

        /// <summary>
        /// Rename the Element into a new generated name based in the ElementTemplate
        /// </summary>
        public void Rename() {
            Rename(GenerateNewElementName());
        }

        /// <summary>
        /// Append the content of this revision to the stream.
        /// </summary>
        /// <param name="stream">The stream to write the document to.</param>
        public virtual void AppendContentToStream(Stream stream) {
            using (DatabaseStream ds = GetStream()) {
                // Copies from the stream's current position in 16384-byte chunks.
                ds.Stream.CopyTo(stream, CopyDBToStreamBufferSize);
            }
        }

        protected static void EvaluateDocument(Stream sourceStream, Stream targetStream, Encoding encoding, ProductDefinition productDefinition) {

            XmlReaderSettings xrs = new XmlReaderSettings();
            xrs.ConformanceLevel = ConformanceLevel.Auto;
            // DTDs are parsed and resolved through the project's configured XmlResolver, so entity
            // references can be expanded.
            xrs.DtdProcessing = DtdProcessing.Parse;
            xrs.ValidationType = ValidationType.None;
            xrs.XmlResolver = ProjectConfiguration.Current.XmlResolver;
            xrs.IgnoreComments = false;
            xrs.IgnoreProcessingInstructions = false;
            xrs.IgnoreWhitespace = false;
            // Disposing the reader also closes the database stream.
            xrs.CloseInput = true;
            using (System.Xml.XmlReader xr = System.Xml.XmlReader.Create(sourceStream, xrs)) {
                XmlWriterSettings xws = new XmlWriterSettings();
                xws.Encoding = encoding;
                // Any elements still open when the writer is disposed are closed, so the output
                // stays well formed.
                xws.WriteEndDocumentOnClose = true;
                using (XmlWriter w = XmlWriter.Create(targetStream, xws)) {
                    if (productDefinition != null) {
                        ConditionFilter.EvaluateDocument(productDefinition, xr, w, ConditionFilter.EvaluationMode.Default);
                    } else {
                        // The first Read places the reader on the first node; WriteNode and Skip
                        // each move past the current node, so the loop ends at EOF.
                        xr.Read();
                        // The source declaration is skipped and this one is written instead, so
                        // the declared encoding matches the target encoding.
                        w.WriteStartDocument(false);
                        while (!xr.EOF) {
                            if (xr.NodeType == XmlNodeType.XmlDeclaration) {
                                xr.Skip();
                            } else {
                                w.WriteNode(xr, false);
                            }
                        }
                    }
                }
            }
        }
    }
}
