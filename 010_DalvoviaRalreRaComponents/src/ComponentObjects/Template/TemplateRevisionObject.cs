/*
 * Wraps a template object together with one Revision. The new ComponentObject property hides the
 * base one with the template-typed instance, and VersionObject, Logical, Version and Language all
 * read through it, so callers need no casts.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Template
{
	public class TemplateRevisionObject : ComponentRevisionObject
	{
		public new TemplateObject ComponentObject { get; private set; }
		public TemplateVersionObject VersionObject { get { return ComponentObject.VersionObject; } }
		public TemplateLogical Logical { get { return VersionObject.Logical; } }
		public TemplateVersion Version { get { return VersionObject.Version; } }
		public TemplateLanguage Language { get { return ComponentObject.Language; } }

		public TemplateRevisionObject(TemplateObject componentObject, Revision revision) : base(componentObject, revision)
		{
			ComponentObject = componentObject;
		}
	}
}
