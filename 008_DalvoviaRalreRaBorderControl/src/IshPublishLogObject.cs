using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;

namespace Dalvovia.RalreRa.BorderControl
{
	/// <summary>
	/// This object represents the metadata in a publicationlog for the updateabout object
	/// </summary>
	public class IshPublishLogObject
	{
        /// <summary>
        /// The Lng ref
        /// </summary>
        public long IshLngRef { get; private set; }

        /// <summary>
        /// The publishlog ref
        /// </summary>
        public long IshPublishLogRef { get; private set; }

		/// <summary>
		/// The size value
		/// </summary>
		public long Size { get; private set; }

		/// <summary>
		/// The file extension.
		/// </summary>
		public string FileExtension { get; private set; }

		/// <summary>
		/// Creates a new instance of the IshPublishLogObject
		/// </summary>
		/// <param name="lngRef">The Lng ref</param>
		/// <param name="detailId">The publishlog ref</param>
		/// <param name="size">The size value</param>
		public IshPublishLogObject(long lngRef, long detailId, long size)
		{
			// All values are fixed at construction, since the setters are private.
			IshLngRef = lngRef;
			// detailId becomes IshPublishLogRef.
			IshPublishLogRef = detailId;
			Size = size;
			FileExtension = "txt"; //Hardcoded to txt since all updateAboutFiles are txt files.
		}

		/// <summary>
		/// Gets the Xml (-Fragment) representation of the object.
		/// </summary>
		/// <param name="xmlWriter"></param>
		public void GetXml(ref IshXmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("ishpublishlogobject");
			// The attribute order is fixed: lngref, publishlogref, size, fileextension.
			xmlWriter.WriteAttributeString("ishlngref", IshLngRef.ToString());
			xmlWriter.WriteAttributeString("ishpublishlogref", IshPublishLogRef.ToString());
			xmlWriter.WriteAttributeString("size", Size.ToString());
			xmlWriter.WriteAttributeString("fileextension", FileExtension);
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Gets a simple string version of the object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			IshXmlWriter xmlWriter = new IshXmlWriter();
			GetXml(ref xmlWriter);
			xmlWriter.Close();
			return xmlWriter.ToString();
		}
	}
}
