using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.Base;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// A container for the document meta-data, required to retrieve the content.
    /// </summary>
    public class IshDataObject
    {
        /// <summary>
        /// The language ref of the document.
        /// </summary>
        /// <value>
        /// The document language reference to the table record.
        /// </value>
        public long IshLngRef { get; }
        /// <summary>
        /// A reference to the document content.
        /// </summary>
        /// <value>
        /// The document data reference to the table record.
        /// </value>
        public long IshDataRef { get; }

        /// <summary>
        /// An identifier which points to the unique document.
        /// </summary>
        /// <value>
        /// The document identifier.
        /// </value>
        public string ED { get; }

        /// <summary>
        /// A metadata set, indicating the objecttype of the object. While the same edt value can be used for multiple objects, the edt identifier is unique per object.
        /// </summary>
        /// <value>
        /// The document type identifier.
        /// </value>
        public string EDT { get; }

        /// <summary>
        /// A {long}, indicating the size of the document.
        /// </summary>
        /// <value>
        /// The size of the document.
        /// </value>
        public long Size { get; }

        /// <summary>
        /// A {string}, indicating the mimetype of the document. Determines the valid extensions.
        /// </summary>
        /// <value>
        /// The document mimetype.
        /// </value>
        public string MimeType { get; }

        /// <summary>
        /// A {string}, containing the file extension of the document.
        /// </summary>
        /// <value>
        /// The document file extension.
        /// </value>
        public string FileExtension { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IshDataObject"/> class. This creates a data object using xml, but currently not implemented.
        /// </summary>
        /// <param name="xmlIshDataObject">The XML ish data object.</param>
        /// <exception cref="System.NotImplementedException">Creating an IshDataObject with an IshDataObject XML is not implemented.</exception>
        public IshDataObject(string xmlIshDataObject)
        {
            throw new System.NotImplementedException("Creating an IshDataObject with an IshDataObject XML is not implemented.");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IshDataObject"/> class.
        /// </summary>
        /// <param name="ishLngRef">The language ref to the data object.</param>
        /// <param name="ishDataRef">The data ref.</param>
        /// <param name="edElement">The document identifier.</param>
        /// <param name="edtElement">The document type identifier.</param>
        /// <param name="size">The size of the document.</param>
        /// <param name="mimeType">The mimetype of the document.</param>
        /// <param name="fileExtension">The file extension of the document.</param>
        public IshDataObject(long ishLngRef, long ishDataRef, string edElement, string edtElement, long size, string mimeType, string fileExtension)
        {
            // All properties are get-only, so the values set here stay fixed for the object's
            // lifetime.
            IshLngRef = ishLngRef;
            IshDataRef = ishDataRef;
            ED = edElement;
            EDT = edtElement;
            Size = size;
            MimeType = mimeType;
            FileExtension = fileExtension;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IshDataObject"/> class from a revision (mgmt object).
        /// </summary>
        /// <param name="revision">The revision object.</param>
        public IshDataObject(Revision revision) : this(revision.ParentCard.CardId, revision.CardId, revision.Element, revision.EDT.Element, revision.Size, revision.EDT.MimeType, revision.EDT.FileExtension)
        {
        }

        /// <summary>
        /// This method forms an xml structure containing all the fields in this object.
        /// </summary>
        /// <param name="xmlWriter">An xml tree which can be either appended, or used from scratch to write the xml data to.</param>
        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            // This writes one element that carries all seven values as attributes, for example
            // ishlngref="12" ishdataref="34" size="2048", and it has no child content.
            xmlWriter.WriteStartElement("ishdataobject");
            // The writer is passed by ref but never reassigned here, so the caller's writer simply
            // receives the appended element.
            xmlWriter.WriteAttributeString("ishlngref", IshLngRef.ToString());
            xmlWriter.WriteAttributeString("ishdataref", IshDataRef.ToString());
            xmlWriter.WriteAttributeString("ed", ED);
            xmlWriter.WriteAttributeString("edt", EDT);
            xmlWriter.WriteAttributeString("size", Size.ToString());
            xmlWriter.WriteAttributeString("mimetype", MimeType);
            xmlWriter.WriteAttributeString("fileextension", FileExtension);
            xmlWriter.WriteEndElement();
        }

        public override string ToString()
        {
            // Each call builds its XML in a fresh writer, so ToString never writes into a writer
            // owned by a caller.
            IshXmlWriter xmlWriter = new IshXmlWriter(false, null);
            GetXml(ref xmlWriter);
            // The writer is closed before its text is read, so the returned string holds the
            // finished element.
            xmlWriter.Close();

            return xmlWriter.ToString();
        }
    }
}
