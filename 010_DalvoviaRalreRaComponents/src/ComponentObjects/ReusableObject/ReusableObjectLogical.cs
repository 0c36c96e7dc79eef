/*
 * Logical card for a reusable object, built only from an existing card id typed
 * ISHType.ISHReusedObj. Unlike the other component types, it offers no constructor that takes an
 * element name.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.ComponentObjects.ReusableObject
{
	public class ReusableObjectLogical : ComponentLogical
	{
		// Construct an existing ReusableObject
		public ReusableObjectLogical(long cardId) : base(cardId, ISHType.ISHReusedObj)
		{
		}

		protected override ComponentVersion GenerateComponentVersion(IshVersionNumber versionNumber)
		{
			throw new NotImplementedException("Creating a new reusable object is not implementing");
		}
	}
}
