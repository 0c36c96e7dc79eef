/*
 * Wraps a module object together with one Revision. The new ComponentObject property hides the
 * base one with the module-typed instance, and VersionObject, Logical, Version and Language all
 * read through it, so callers need no casts.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Module
{
	public class ModuleRevisionObject : ComponentRevisionObject
	{
		public new ModuleObject ComponentObject { get; private set; }
		public ModuleVersionObject VersionObject { get { return ComponentObject.VersionObject; } }
		public ModuleLogical Logical { get { return VersionObject.Logical; } }
		public ModuleVersion Version { get { return VersionObject.Version; } }
		public ModuleLanguage Language { get { return ComponentObject.Language; } }

		public ModuleRevisionObject(ModuleObject componentObject, Revision revision) : base(componentObject, revision)
		{
			ComponentObject = componentObject;
		}
	}
}
