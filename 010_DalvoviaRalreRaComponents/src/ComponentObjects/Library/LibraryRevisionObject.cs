/*
 * Wraps a library object together with one Revision. The new ComponentObject property hides the
 * base one with the library-typed instance, and VersionObject, Logical, Version and Language all
 * read through it, so callers need no casts.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Library
{
	public class LibraryRevisionObject : ComponentRevisionObject
	{
		public new LibraryObject ComponentObject { get; private set; }
		public LibraryVersionObject VersionObject { get { return ComponentObject.VersionObject; } }
		public LibraryLogical Logical { get { return VersionObject.Logical; } }
		public LibraryVersion Version { get { return VersionObject.Version; } }
		public LibraryLanguage Language { get { return ComponentObject.Language; } }

		public LibraryRevisionObject(LibraryObject componentObject, Revision revision) : base(componentObject, revision)
		{
			ComponentObject = componentObject;
		}
	}
}
