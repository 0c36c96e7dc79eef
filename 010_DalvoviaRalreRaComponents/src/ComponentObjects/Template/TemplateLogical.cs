/*
 * Template logical card, typed ISHType.ISHTemplate whether it is loaded by card id or built from
 * an element name. When the base needs a version through GenerateComponentVersion, it gets a
 * TemplateVersion.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Template
{
	public class TemplateLogical : ComponentLogical
	{
		public TemplateLogical(long cardId) : base(cardId, ISHType.ISHTemplate)
		{
		}

		public TemplateLogical(string element) : base(element, ISHType.ISHTemplate)
		{
		}

		protected override ComponentVersion GenerateComponentVersion(IshVersionNumber versionNumber)
		{
			return new TemplateVersion(versionNumber);
		}
	}
}
