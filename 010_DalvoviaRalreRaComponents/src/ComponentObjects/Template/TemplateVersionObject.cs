/*
 * Pairs a template logical with one of its versions, keeping typed references to both next to the
 * base copies.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Template
{
	public class TemplateVersionObject : ComponentVersionObject
	{
		public TemplateLogical Logical { get; private set; }
		public TemplateVersion Version { get; private set; }
		public TemplateVersionObject(TemplateLogical logical, TemplateVersion version) : base(logical, version)
		{
			Logical = logical;
			Version = version;
		}
	}
}
