using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Module
{
	/// <summary>
	/// Logical module; new versions it creates are ModuleVersion instances.
	/// </summary>
	public class ModuleLogical : ComponentLogical
	{
		// Construct an existing Module
		public ModuleLogical(long cardId) : base(cardId, ISHType.CT_MODULE)
		{
		}

		// Construct an existing Module
		public ModuleLogical(long cardId, IProjectConfiguration projectConfiguration) : base(cardId, ISHType.CT_MODULE, projectConfiguration)
		{
		}

		public ModuleLogical(string element) : base(element, ISHType.CT_MODULE)
		{
		}

		protected override ComponentVersion GenerateComponentVersion(IshVersionNumber versionNumber)
		{
			return new ModuleVersion(versionNumber);
		}
	}
}
