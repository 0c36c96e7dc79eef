/*
 * Pairs a module logical with one of its versions, keeping typed references to both next to the
 * base copies.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Module
{
	public class ModuleVersionObject : ComponentVersionObject
	{
		public ModuleLogical Logical { get; private set; }
		public ModuleVersion Version { get; private set; }
		public ModuleVersionObject(ModuleLogical logical, ModuleVersion version) : base(logical, version)
		{
			Logical = logical;
			Version = version;
		}
	}
}
