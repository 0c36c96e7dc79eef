/*
 * Represents a master document language card: both constructors fix the type to
 * ISHType.ISHMasterDoc, and the resolution overrides report no resolution, returning null for the
 * field value and an empty string for the text.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Master
{
	public class MasterDocLanguage : ComponentLanguage
	{
		public override LOVFieldValue ResolutionFieldValue
		{
			get { return null; }
		}

		public override string Resolution
		{
			get { return string.Empty; }
		}

		// Construct an existing MasterDocLanguage
		public MasterDocLanguage(long cardId)
			: base(cardId, ISHType.ISHMasterDoc)
		{
		}

		/// <summary>
		/// Passes null as the last base argument, which fits the empty resolution above.
		/// </summary>
		public MasterDocLanguage(string logicalId, LOVValues language, LOVValue sourceLanguage) : base(ISHType.ISHMasterDoc, logicalId, language, sourceLanguage, null)
		{
		}
	}
}
