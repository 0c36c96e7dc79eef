/*
 * Ties a reusable object version object to one reusable object language. Logical and Version are
 * read through the stored version object on each access, so they always follow what that object
 * holds.
 */
using System;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Components.ComponentObjects.ReusableObject
{
	public class ReusableObjectObject : ComponentObject
	{
		public ReusableObjectVersionObject VersionObject { get; private set; }
		public ReusableObjectLogical Logical { get { return VersionObject.Logical; } }
		public ReusableObjectVersion Version { get { return VersionObject.Version; } }
		public ReusableObjectLanguage Language { get; private set; }

		public ReusableObjectObject(ReusableObjectVersionObject versionObject, ReusableObjectLanguage language) : base(versionObject, language)
		{
			VersionObject = versionObject;
			Language = language;
		}
	}
}
