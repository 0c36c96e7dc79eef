/*
 * Represents a module language card: every constructor fixes the type to ISHType.ISHModule, and
 * the resolution overrides report no resolution, returning null for the field value and an empty
 * string for the text.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Module
{
	public class ModuleLanguage : ComponentLanguage
	{
		public override LOVFieldValue ResolutionFieldValue
		{
			get { return null; }
		}

		public override string Resolution
		{
			get { return string.Empty; }
		}

		// Construct an existing ModuleLanguage
		public ModuleLanguage(long cardId)
			: base(cardId, ISHType.ISHModule)
		{
		}

		/// <summary>
		/// Loads the same existing card as the constructor above, but hands the given project
		/// configuration to the base.
		/// </summary>
		public ModuleLanguage(long cardId, IProjectConfiguration projectConfiguration)
			: base(cardId, ISHType.ISHModule, projectConfiguration)
		{
		}

		/// <summary>
		/// Passes null as the last base argument, which fits the empty resolution above.
		/// </summary>
		public ModuleLanguage(string logicalId, LOVValues language, LOVValue sourceLanguage) : base(ISHType.ISHModule, logicalId, language, sourceLanguage, null)
		{
		}
	}
}
