using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;
using Dalvovia.Utilities.Logging;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration;


namespace Dalvovia.RalreRa.BorderControl
{
	/// <summary>
	/// This object represent an Ish LOV
	/// </summary>
	public class IshLov
	{
		/// <summary>
		/// Every property reads through this field without a null check, so the constructor must
		/// receive a non-null Lov.
		/// </summary>
		private Lov _lov;

		/// <summary>
		/// Values
		/// </summary>
		public IshLovValues Values => new IshLovValues(_lov.Values);

		/// <summary>
		/// Id
		/// </summary>
		public long Id => _lov.Id;

		/// <summary>
		/// Element
		/// </summary>
		public string Element => _lov.Element;

		/// <summary>
		/// Label
		/// </summary>
		public string Label => _lov.Label;

		/// <summary>
		/// Description
		/// </summary>
		public string Description => _lov.Description;


		/// <summary>
		/// Creates a new instance of IshLov
		/// </summary>
		/// <param name="lov">the lov</param>
		public IshLov(Lov lov)
		{
			_lov = lov;
		}

		/// <summary>
		/// Gets the xml of an Lov
		/// </summary>
		/// <param name="xmlWriter"></param>
		/// <param name="includeValues"></param>
		public void GetXml(ref IshXmlWriter xmlWriter, bool includeValues)
		{
			xmlWriter.WriteStartElement("ishlov");
			xmlWriter.WriteAttributeString("ishlovref", _lov.Id.ToString());
			xmlWriter.WriteAttributeString("ishref", _lov.Element);
			// Label and description are written only when Label is set. The description is then
			// always written, even when it has no value.
			if (_lov.Label != null)
			{
				AppendLabel(ref xmlWriter);
				AppendDescription(ref xmlWriter);
			}
			if (includeValues)
			{
				// Values builds a new IshLovValues from the Lov on every read.
				Values.GetXml(ref xmlWriter);
			}
			xmlWriter.WriteEndElement();
		}


		/// <summary>
		/// Gets the xml value of the lov
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			IshXmlWriter xmlWriter = new IshXmlWriter();
			GetXml(ref xmlWriter, true);
			xmlWriter.Close();
			return xmlWriter.ToString();
		}


		private void AppendLabel(ref IshXmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("label");
			// xml:space="preserve" tells XML consumers to keep the label's whitespace exactly as
			// written.
			xmlWriter.WriteAttributeString("xml", "space", "http://www.w3.org/XML/1998/namespace", "preserve");
			xmlWriter.WriteString(_lov.Label);
			xmlWriter.WriteEndElement();
		}

		private void AppendDescription(ref IshXmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("description");
			xmlWriter.WriteAttributeString("xml", "space", "http://www.w3.org/XML/1998/namespace", "preserve");
			string description = _lov.Description;
			// A missing description is written as an empty element rather than omitted.
			if (description == null)
			{
				description = string.Empty;
			}
			xmlWriter.WriteString(description);
			xmlWriter.WriteEndElement();
		}
	}
}
