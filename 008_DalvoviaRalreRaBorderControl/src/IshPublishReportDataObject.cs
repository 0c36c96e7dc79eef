using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Helpers;
using Dalvovia.Utilities.Logging;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.PublicationObjects;

namespace Dalvovia.RalreRa.BorderControl
{
	/// <summary>
	/// This object represents the metadata of a publishreport-dataobject in a publicationlog
	/// </summary>
	public class IshPublishReportDataObject
	{
        /// <summary>
        /// The Lng ref
        /// </summary>
        public long IshLngRef { get; private set; }

        /// <summary>
        /// The publishreport ref
        /// </summary>
        public string IshPublishReportRef { get; private set; }

        /// <summary>
        /// The EDT
        /// </summary>
        public string EDT { get; private set; }

        /// <summary>
        /// The size value
        /// </summary>
        public long Size { get; private set; }

        /// <summary>
        /// The mimetype
        /// </summary>
        public string MimeType { get; private set; }

        /// <summary>
        /// The file extension.
        /// </summary>
        public string FileExtension { get; private set; }

        /// <summary>
        /// Creates a new instance of the IshPublishReportDataObject
        /// </summary>
        /// <param name="publishReport">A publishReport</param>
        public IshPublishReportDataObject(PublicationReport publishReport)
        {
	        // publishReport, its ParentCard and its EDT must all be non-null. The language ref is
	        // the parent card id.
	        IshLngRef = publishReport.ParentCard.CardId;
	        IshPublishReportRef = publishReport.Element;
	        // The EDT element, mime type and file extension all come from the same EDT, read once
	        // here.
	        EDT = publishReport.EDT.Element;
	        Size = publishReport.Size;
	        MimeType = publishReport.EDT.MimeType;
	        FileExtension = publishReport.EDT.FileExtension;
        }
        
        /// <summary>
        /// Gets the Xml (-Fragment) representation of the object.
        /// </summary>
        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            // The attribute order is fixed: lngref, reportref, edt, size, mimetype, fileextension.
            xmlWriter.WriteStartElement("ishpublishreportdataobject");
			xmlWriter.WriteAttributeString("ishlngref", IshLngRef.ToString());
			xmlWriter.WriteAttributeString("ishpublishreportref", IshPublishReportRef);
			xmlWriter.WriteAttributeString("edt", EDT);
			xmlWriter.WriteAttributeString("size", Size.ToString());
			xmlWriter.WriteAttributeString("mimetype", MimeType);
			xmlWriter.WriteAttributeString("fileextension", FileExtension);
			xmlWriter.WriteEndElement();
		}

        /// <summary>
        /// Gets a simple string version of the object.
        /// </summary>
        public override string ToString()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }
	}
}
