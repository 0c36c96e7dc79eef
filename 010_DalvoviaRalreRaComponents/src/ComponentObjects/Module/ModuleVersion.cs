using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Content;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Module
{
	public class ModuleVersion : ComponentVersion
	{
		public ModuleVersion(long cardId) : base(cardId, ISHType.CT_MODULE)
		{
		}

		public ModuleVersion(long cardId, IProjectConfiguration projectConfiguration) : base(cardId, ISHType.CT_MODULE, projectConfiguration)
		{
		}

		public ModuleVersion(IshVersionNumber versionNumber) : base(ISHType.CT_MODULE, versionNumber)
		{
		}

		/// <summary>
		/// New languages are ModuleLanguage; the resolution argument is not used for modules.
		/// </summary>
		protected override ComponentLanguage GenerateComponentLanguage(string logicalId, LOVValues language, LOVValue sourceLanguage, LOVValue resolution)
		{
			return new ModuleLanguage(logicalId, language, sourceLanguage);
		}
	}
}
