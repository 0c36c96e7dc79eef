/*
 * Version card for a reusable object, built only from an existing card id typed
 * ISHType.ISHReusedObj. It has no constructor from a version number, which the other component
 * versions offer.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.ComponentObjects.ReusableObject
{
	public class ReusableObjectVersion : ComponentVersion
	{
		public ReusableObjectVersion(long cardId) : base(cardId, ISHType.ISHReusedObj)
		{
		}

		protected override ComponentLanguage GenerateComponentLanguage(string logicalId, LOVValues language, LOVValue sourceLanguage, LOVValue resolution)
		{
			throw new NotImplementedException("Creating a new reusable object is not implementing");
		}
	}
}
