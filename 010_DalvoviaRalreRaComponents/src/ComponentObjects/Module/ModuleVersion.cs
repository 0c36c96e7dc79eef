/*
 * Module version card, typed ISHType.ISHModule. It is loaded by card id, optionally with a project
 * configuration, or built from a version number. GenerateComponentLanguage returns a
 * ModuleLanguage and ignores the resolution argument, because that language passes null in its
 * place.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Module
{
	public class ModuleVersion : ComponentVersion
	{
		public ModuleVersion(long cardId) : base(cardId, ISHType.ISHModule)
		{
		}

		public ModuleVersion(long cardId, IProjectConfiguration projectConfiguration) : base(cardId, ISHType.ISHModule, projectConfiguration)
		{
		}

		public ModuleVersion(IshVersionNumber versionNumber) : base(ISHType.ISHModule, versionNumber)
		{
		}

		protected override ComponentLanguage GenerateComponentLanguage(string logicalId, LOVValues language, LOVValue sourceLanguage, LOVValue resolution)
		{
			return new ModuleLanguage(logicalId, language, sourceLanguage);
		}
	}
}
