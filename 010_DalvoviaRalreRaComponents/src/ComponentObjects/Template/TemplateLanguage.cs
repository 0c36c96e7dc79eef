/*
 * Represents a template language card: both constructors fix the type to ISHType.ISHTemplate, and
 * the resolution overrides report no resolution, returning null for the field value and an empty
 * string for the text.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Template
{
	public class TemplateLanguage : ComponentLanguage
	{
		public override LOVFieldValue ResolutionFieldValue
		{
			get { return null; }
		}

		public override string Resolution
		{
			get { return string.Empty; }
		}

		public TemplateLanguage(long cardId)
			: base(cardId, ISHType.ISHTemplate)
		{
		}

		/// <summary>
		/// Passes null as the last base argument, which fits the empty resolution above.
		/// </summary>
		public TemplateLanguage(string logicalId, LOVValues language, LOVValue sourceLanguage) : base(ISHType.ISHTemplate, logicalId, language, sourceLanguage, null)
		{
		}
	}
}
