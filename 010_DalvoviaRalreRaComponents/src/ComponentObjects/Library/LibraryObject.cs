/*
 * Ties a library version object to one library language. Logical and Version are read through the
 * stored version object on each access, so they always follow what that object holds.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Library
{
	public class LibraryObject : ComponentObject
	{
		public LibraryVersionObject VersionObject { get; private set; }
		public LibraryLogical Logical { get { return VersionObject.Logical; } }
		public LibraryVersion Version { get { return VersionObject.Version; } }
		public LibraryLanguage Language { get; private set; }

		public LibraryObject(LibraryVersionObject versionObject, LibraryLanguage language) : base(versionObject, language)
		{
			VersionObject = versionObject;
			Language = language;
		}
	}
}
