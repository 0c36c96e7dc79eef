/*
 * Master document logical card, typed ISHType.ISHMasterDoc whether it is loaded by card id or
 * built from an element name. When the base needs a version through GenerateComponentVersion, it
 * gets a MasterDocVersion built from the given version number.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Master
{
	public class MasterDocLogical : ComponentLogical
	{
		// Construct an existing MasterDocLogical
		public MasterDocLogical(long cardId) : base(cardId, ISHType.ISHMasterDoc)
		{
		}

		public MasterDocLogical(string element) : base(element, ISHType.ISHMasterDoc)
		{
		}

		protected override ComponentVersion GenerateComponentVersion(IshVersionNumber versionNumber)
		{
			return new MasterDocVersion(versionNumber);
		}
	}
}
