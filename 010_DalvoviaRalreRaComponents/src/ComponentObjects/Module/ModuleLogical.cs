/*
 * Module logical card, typed ISHType.ISHModule. It is loaded by card id, with or without a project
 * configuration, or built from an element name. When the base needs a version through
 * GenerateComponentVersion, it gets a ModuleVersion built from the given version number.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Module
{
	public class ModuleLogical : ComponentLogical
	{
		// Construct an existing Module
		public ModuleLogical(long cardId) : base(cardId, ISHType.ISHModule)
		{
		}

		// Construct an existing Module
		public ModuleLogical(long cardId, IProjectConfiguration projectConfiguration) : base(cardId, ISHType.ISHModule, projectConfiguration)
		{
		}

		public ModuleLogical(string element) : base(element, ISHType.ISHModule)
		{
		}

		protected override ComponentVersion GenerateComponentVersion(IshVersionNumber versionNumber)
		{
			return new ModuleVersion(versionNumber);
		}
	}
}
