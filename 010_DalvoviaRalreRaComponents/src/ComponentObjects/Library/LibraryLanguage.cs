/*
 * Represents a library language card: both constructors fix the type to ISHType.ISHLibrary, and
 * the resolution overrides report no resolution, returning null for the field value and an empty
 * string for the text.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Library
{
	public class LibraryLanguage : ComponentLanguage
	{
		public override LOVFieldValue ResolutionFieldValue
		{
			get { return null; }
		}

		public override string Resolution
		{
			get { return string.Empty; }
		}

		public LibraryLanguage(long cardId)
			: base(cardId, ISHType.ISHLibrary)
		{
		}

		/// <summary>
		/// Passes null as the last base argument, which fits the empty resolution above.
		/// </summary>
		public LibraryLanguage(string logicalId, LOVValues language, LOVValue sourceLanguage) : base(ISHType.ISHLibrary, logicalId, language, sourceLanguage, null)
		{
		}
	}
}
