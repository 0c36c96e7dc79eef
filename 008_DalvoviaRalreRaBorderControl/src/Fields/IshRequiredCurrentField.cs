using System.Xml.XPath;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;

namespace Dalvovia.RalreRa.BorderControl.Fields
{
	/// <summary>
	/// Required metadata field at one level of a content object; it adds no behaviour of its own,
	/// and every constructor hands straight to IshField. The XML, two-argument and string
	/// constructors always pass a null configuration, so no value transformation applies. A
	/// two-argument FieldValue call binds to the two-parameter overload, and the element-name form
	/// defaults to Scalar.
	/// </summary>
	public class IshRequiredCurrentField : IshField
	{
		#region Static Initializer
		/// <summary>
		/// Used by the fields factory to instantiate the class when a XML input is present
		/// </summary>
		internal IshRequiredCurrentField(XPathNavigator ishField) : base(ishField, null){}
		#endregion
		
		#region Constructor
		/// <summary>
		/// Constructs IshRequiredCurrentField instance
		/// </summary>
		/// <param name="fieldValue">Field value object to wrap as a border control field</param>
		/// <param name="ishLevel">ISHLevel of the fieldValue value</param>
		public IshRequiredCurrentField(FieldValue fieldValue, ISHLevel ishLevel) : base(fieldValue, ishLevel, null)
		{}

		/// <summary>
		/// Constructs IshRequiredCurrentField instance
		/// </summary>
		/// <param name="fieldValue">Field value object to wrap as a border control field</param>
		/// <param name="ishLevel">ISHLevel of the fieldValue value</param>
		/// <param name="configuration">Optional project configuration pointer for value transformation</param>
		public IshRequiredCurrentField(FieldValue fieldValue, ISHLevel ishLevel, IProjectConfiguration configuration = null) : base(fieldValue, ishLevel, configuration)
		{}

		// Minimal Convenience constructor
		public IshRequiredCurrentField(string element, ISHLevel ishLevel, string value)
			: this(element, ishLevel, value, IshValueType.value){}

		// Full Convenience constructor
		public IshRequiredCurrentField(string element, ISHLevel ishLevel, string value, IshValueType ishValueType)
			: base(element, ishLevel, value, ishValueType, null)
		{}
		#endregion
		
   	}
}
