/*
 * Wraps a master document object together with one Revision. The new ComponentObject property
 * hides the base one with the master-document-typed instance, and VersionObject, Logical, Version
 * and Language all read through it, so callers need no casts.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Master
{
	public class MasterDocRevisionObject : ComponentRevisionObject
	{
		public new MasterDocObject ComponentObject { get; private set; }
		public MasterDocVersionObject VersionObject { get { return ComponentObject.VersionObject; } }
		public MasterDocLogical Logical { get { return VersionObject.Logical; } }
		public MasterDocVersion Version { get { return VersionObject.Version; } }
		public MasterDocLanguage Language { get { return ComponentObject.Language; } }

		public MasterDocRevisionObject(MasterDocObject componentObject, Revision revision) : base(componentObject, revision)
		{
			ComponentObject = componentObject;
		}
	}
}
