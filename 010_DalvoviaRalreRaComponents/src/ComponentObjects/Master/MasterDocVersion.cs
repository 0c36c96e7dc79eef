/*
 * Master document version card, typed ISHType.ISHMasterDoc, loaded by card id or built from a
 * version number. GenerateComponentLanguage returns a MasterDocLanguage and ignores the resolution
 * argument, because that language passes null in its place.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Master
{
	public class MasterDocVersion : ComponentVersion
	{
		public MasterDocVersion(long cardId) : base(cardId, ISHType.ISHMasterDoc)
		{
		}

		public MasterDocVersion(IshVersionNumber versionNumber) : base(ISHType.ISHMasterDoc, versionNumber)
		{
		}

		protected override ComponentLanguage GenerateComponentLanguage(string logicalId, LOVValues language, LOVValue sourceLanguage, LOVValue resolution)
		{
			return new MasterDocLanguage(logicalId, language, sourceLanguage);
		}
	}
}
