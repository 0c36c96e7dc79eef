/*
 * Pairs a master document logical with one of its versions, keeping typed references to both next
 * to the base copies.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Master
{
	public class MasterDocVersionObject : ComponentVersionObject
	{
		public MasterDocLogical Logical { get; private set; }
		public MasterDocVersion Version { get; private set; }
		public MasterDocVersionObject(MasterDocLogical logical, MasterDocVersion version) : base(logical, version)
		{
			Logical = logical;
			Version = version;
		}
	}
}
