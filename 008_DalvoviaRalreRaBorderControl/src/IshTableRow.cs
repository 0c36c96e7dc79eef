using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl
{
	/// <summary>
	/// CRUD enabled basic table row
	/// </summary>
	public abstract class IshTableRow<T>
		where T : class, ITableRow, IIdentifiable
	{
		/// <summary>
		/// ObjectId of the IIdentifiable
		/// </summary>
		public long ObjectId { get; protected set; }
		/// <summary>
		/// A reference to the class T
		/// </summary>
		/// <value>The component.</value>
		public T Component
		{
			get => this._component;
			set
			{
				// The field is set even when the value is null.
				this._component = value;
				// Component might be null
				if (this._component != null)
				{
					// Assigning null leaves ObjectId at its previous value.
					ObjectId = this._component.ObjectId;
				}
			}
		}

		private T _component;

		/// <summary>
		/// Constructor of the <see cref="IshTableRow{T}"/> with an optional component
		/// </summary>
		/// <param name="obj"></param>
		public IshTableRow(T obj = null)
		{
			// With no component, ObjectId stays at the long default of 0, unlike the XML
			// constructor, which starts at -1.
			this.Component = obj;
		}

		/// <summary>
		/// Constructor of the <see cref="IshTableRow{T}"/> initialized from XML
		/// </summary>
		public IshTableRow(XPathNavigator itemNavigator)
		{
			// Default value
			ObjectId = -1;
			// This virtual call runs the derived override before the derived constructor body.
			// ObjectId is already -1, so it stays -1 unless InitializeFromXml sets it.
			InitializeFromXml(itemNavigator);
		}

		/// <summary>
		/// Instantiate the component based on the XML value
		/// </summary>
		public abstract void InitializeFromXml(XPathNavigator navigator);

		/// <summary>
		/// Write the complete row
		/// </summary>
		public abstract void WriteXml(IshXmlWriter xmlWriter);

		/// <summary>
		/// Override creation the table row to string
		/// </summary>
		/// <returns>The xml result</returns>
		public override string ToString()
		{
			string result;
			using (var xmlWriter = new IshXmlWriter())
			{
				this.WriteXml(xmlWriter);
				// The text is read inside the using block, before the writer is disposed.
				result = xmlWriter.ToString();
			}

			return result;
		}
	}

}
