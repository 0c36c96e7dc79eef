/*
 * Template version card, typed ISHType.ISHTemplate, loaded by card id or built from a version
 * number. GenerateComponentLanguage returns a TemplateLanguage and ignores the resolution
 * argument, because that language passes null in its place.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Library;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Template
{
	public class TemplateVersion : ComponentVersion
	{
		public TemplateVersion(long cardId) : base(cardId, ISHType.ISHTemplate)
		{
		}

		public TemplateVersion(IshVersionNumber versionNumber) : base(ISHType.ISHTemplate, versionNumber)
		{
		}

		protected override ComponentLanguage GenerateComponentLanguage(string logicalId, LOVValues language, LOVValue sourceLanguage, LOVValue resolution)
		{
			return new TemplateLanguage(logicalId, language, sourceLanguage);
		}
	}
}
