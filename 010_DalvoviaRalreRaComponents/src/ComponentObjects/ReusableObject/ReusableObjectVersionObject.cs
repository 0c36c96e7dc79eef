/*
 * Pairs a reusable object logical with one of its versions, keeping typed references to both next
 * to the base copies for direct access.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.ReusableObject
{
	public class ReusableObjectVersionObject : ComponentVersionObject
	{
		public ReusableObjectLogical Logical { get; private set; }
		public ReusableObjectVersion Version { get; private set; }
		public ReusableObjectVersionObject(ReusableObjectLogical logical, ReusableObjectVersion version) : base(logical, version)
		{
			Logical = logical;
			Version = version;
		}
	}
}
