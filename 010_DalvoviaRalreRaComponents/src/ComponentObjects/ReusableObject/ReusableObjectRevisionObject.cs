/*
 * Wraps a reusable object together with one Revision. The new ComponentObject property hides the
 * base one with the reusable-object-typed instance, and VersionObject, Logical, Version and
 * Language all read through it, so callers need no casts when working with it.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.ReusableObject
{
	public class ReusableObjectRevisionObject : ComponentRevisionObject
	{
		public new ReusableObjectObject ComponentObject { get; private set; }
		public ReusableObjectVersionObject VersionObject { get { return ComponentObject.VersionObject; } }
		public ReusableObjectLogical Logical { get { return VersionObject.Logical; } }
		public ReusableObjectVersion Version { get { return VersionObject.Version; } }
		public ReusableObjectLanguage Language { get { return ComponentObject.Language; } }

		public ReusableObjectRevisionObject(ReusableObjectObject componentObject, Revision revision) : base(componentObject, revision)
		{
			ComponentObject = componentObject;
		}
	}
}
