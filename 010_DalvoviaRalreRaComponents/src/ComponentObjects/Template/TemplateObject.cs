/*
 * Ties a template version object to one template language. Logical and Version are read through
 * the stored version object on each access, so they always follow what that object holds.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Template
{
	public class TemplateObject : ComponentObject
	{
		public TemplateVersionObject VersionObject { get; private set; }
		public TemplateLogical Logical { get { return VersionObject.Logical; } }
		public TemplateVersion Version { get { return VersionObject.Version; } }
		
		public TemplateLanguage Language { get; private set; }
		
		public TemplateObject(TemplateVersionObject versionObject, TemplateLanguage language) : base(versionObject, language)
		{
			VersionObject = versionObject;
			Language = language;
		}
	}
}
