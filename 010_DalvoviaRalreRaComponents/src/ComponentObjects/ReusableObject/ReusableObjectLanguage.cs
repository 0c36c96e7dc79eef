/*
 * Language card for an existing reusable object: it can only be built from a card id typed
 * ISHType.ISHReusedObj, and it reports no resolution, returning null for the field value and an
 * empty string for the text.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.ComponentObjects.ReusableObject
{
	public class ReusableObjectLanguage : ComponentLanguage
	{
		public override LOVFieldValue ResolutionFieldValue
		{
			get { return null; }
		}

		public override string Resolution
		{
			get { return string.Empty; }
		}

		// Construct a ReusableObjectLanguage for an existing ReusableObject
		public ReusableObjectLanguage(long cardId)
			: base(cardId, ISHType.ISHReusedObj)
		{
		}
	}
}
