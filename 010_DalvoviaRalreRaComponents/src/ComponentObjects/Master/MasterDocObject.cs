/*
 * Ties a master document version object to one master document language. Logical and Version are
 * read through the stored version object on each access, so they always follow what that object
 * holds.
 */
using System;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Master
{
	public class MasterDocObject : ComponentObject
	{
		public MasterDocVersionObject VersionObject { get; private set; }
		public MasterDocLogical Logical { get { return VersionObject.Logical; } }
		public MasterDocVersion Version { get { return VersionObject.Version; } }
		public MasterDocLanguage Language { get; private set; }

		public MasterDocObject(MasterDocVersionObject versionObject, MasterDocLanguage language) : base(versionObject, language)
		{
			VersionObject = versionObject;
			Language = language;
		}
	}
}
