using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using System.Xml.XPath;
namespace Dalvovia.RalreRa.BorderControl.Base
{
	/// <summary>
	/// Base class for all ISHField types that provide an API between the various components of the software.
	/// </summary>
	public abstract class BaseIshField
	{
		/// <summary>
		/// Null means no local configuration; the Configuration property then falls back to the
		/// global one.
		/// </summary>
		private readonly IProjectConfiguration _configuration;
		/// <summary>
		/// The configured project if external implementation is used or when plugins are used otherwise the global project configuration is used.
		/// </summary>
		protected IProjectConfiguration Configuration
		{
			get
			{
				// Obtain a local configuration reference if one exists, and 
				// if it does not, obtain it from the ProjectConfiguration class
				return _configuration ?? ProjectConfiguration.Current;
			}
		}

		/// <summary>
		/// Returns element name
		/// </summary>
		public string Element { get; }

		/// <summary>
		/// Strictly create BaseIshField based on the string value of the field name. Also uses global configuration.
		/// Although this should ONLY be called by the constructors of derived classes.
		/// </summary>
		/// <param name="element"></param>
		protected BaseIshField(string element) : this(element, null) { }

		/// <summary>
		/// Strictly create BaseIshField based on the string value of the field name and also accepts a project configuration 
		/// to be used for parsing and so on.
		/// Although this should ONLY be called by the constructors of derived classes.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="configuration"></param>
		protected BaseIshField(string element, IProjectConfiguration configuration)
		{
			Element = element;
			_configuration = configuration;
		}

		/// <summary>
		/// Strictly create BaseIshField based on an XML structure xpath navigator. Also uses global configuration.
		/// Although this should ONLY be called by the constructors of derived classes.
		/// </summary>
		/// <param name="ishFieldElement">The ISHField element cast into an xpath navigator</param>
		/// <param name="configuration">Sometimes it's usefull to have the project configuration anyway</param>
		protected BaseIshField(XPathNavigator ishFieldElement, IProjectConfiguration configuration = null)
		{
		    // GetAttribute gives an empty string, not null, when the name attribute is absent, so
		    // Element is then empty. A null navigator throws here.
		    Element = ishFieldElement.GetAttribute("name", string.Empty);
			_configuration = configuration;
		}

		/// <summary>
		/// Given value type that's associated with the current field.
		/// </summary>
		/// <param name="ishField"></param>
		/// <returns></returns>
		protected IshValueType GetValueType(XPathNavigator ishField)
		{
			IshValueType valueType = IshValueType.none;
			string tempValueType = ishField.GetAttribute("ishvaluetype", "");
			// A missing attribute comes back as an empty string, so the length check handles both
			// null and absent and the result stays none.
			if ((tempValueType?.Length ?? 0) > 0)
			{
				valueType = RalreRa.Configuration.Enumerations.ToIshValueType(tempValueType);
			}
			return valueType;
		}
	}
}
