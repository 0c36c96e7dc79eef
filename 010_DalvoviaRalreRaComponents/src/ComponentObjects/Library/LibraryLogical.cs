/*
 * Library logical card, typed ISHType.ISHLibrary whether it is loaded by card id or built from an
 * element name. When the base needs a version through GenerateComponentVersion, it gets a
 * LibraryVersion.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.ComponentObjects.Library
{
	public class LibraryLogical : ComponentLogical
	{
		public LibraryLogical(long cardId) : base(cardId, ISHType.ISHLibrary)
		{
		}

		public LibraryLogical(string element) : base(element, ISHType.ISHLibrary)
		{
		}

		protected override ComponentVersion GenerateComponentVersion(IshVersionNumber versionNumber)
		{
			return new LibraryVersion(versionNumber);
		}
	}
}
