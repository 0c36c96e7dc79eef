/*
 * Ties a module version object to one module language. Logical and Version are read through the
 * stored version object on each access, so they always follow what that object holds.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Module
{
	public class ModuleObject : ComponentObject
	{
		public ModuleVersionObject VersionObject { get; private set; }
		public ModuleLogical Logical { get { return VersionObject.Logical; } }
		public ModuleVersion Version { get { return VersionObject.Version; } }
		public ModuleLanguage Language { get; private set; }

		public ModuleObject(ModuleVersionObject versionObject, ModuleLanguage language) : base(versionObject, language)
		{
			VersionObject = versionObject;
			Language = language;
		}
	}
}
