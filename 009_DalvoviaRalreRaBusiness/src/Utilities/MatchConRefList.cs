/*
 * Checks that each conref used by the component objects of an information set points at an ID that
 * some object supplies, and reports the ones that don't. The constructor fills the base Assigned
 * and InUse dictionaries in one pass over all objects. GetLogEntries can only compare them after
 * that pass. An assigned key is either an object's LogicalId or its LogicalId, "#" and a
 * FISHTARGETS value. In-use keys come from FISHFRAGMENTLINKS.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;

namespace Dalvovia.RalreRa.Business.Utilities
{
	/// <summary>
	/// Collect ConRefs in use and assigned
	/// </summary>
	internal class MatchConRefList : MatchList
	{
		public MatchConRefList(ComponentInformationSet informationSet)
		{
			Initialize(informationSet);
		}

		/// <summary>
		/// Each in-use key missing from Assigned gives one error entry per object that uses it, so
		/// a key used by three objects gives three entries. Assigned keys that are never used give
		/// nothing.
		/// </summary>
		public override List<LogEntry> GetLogEntries()
		{
			List<LogEntry> xReturn = new List<LogEntry>();
			foreach (KeyValuePair<string, List<ComponentObject>> inUseItem in InUse)
			{
				if (!Assigned.ContainsKey(inUseItem.Key))
				{
					foreach (ComponentObject componentObject in inUseItem.Value)
					{
						string objectId = componentObject.LogicalId;
						string objectType = componentObject.IshType.ToStringFast();
						string logicalId = componentObject.Logical.CardId.ToString();
						string versionNumber = componentObject.Version.VersionNumber.ToString();
						string versionId = componentObject.Version.CardId.ToString();
						string documentLanguage = componentObject.Language.DocumentLanguage;
						string resolution = componentObject.IshType == ISHType.ISHIllustration ? componentObject.Language.Resolution : string.Empty;
						string languageId = componentObject.Language.CardId.ToString();
						string status = componentObject.Language.Status.ToString();
						RelatedInfoLanguageWithStatus rif = new RelatedInfoLanguageWithStatus(objectId, objectType, string.Empty, logicalId, versionId, versionNumber, languageId, documentLanguage, resolution, status);
						xReturn.Add(new LogEntry(LogType.error, new ConrefNotResolvedException(inUseItem.Key, objectId, versionNumber, documentLanguage, rif, new RelatedInfoConRef(inUseItem.Key))));
					}
				}
			}
			return xReturn;
		}

		/// <summary>
		/// Field definitions are fetched once per distinct card type and cached in the two lists.
		/// Both dictionaries are complete before any check runs, so a conref may point at an object
		/// that comes later in the set.
		/// </summary>
		private void Initialize(ComponentInformationSet informationSet)
		{
			UniqueList<CardTypeElement> cardTypesDone = new UniqueList<CardTypeElement>();
			UniqueList<CardTypeElement> cardTypesWithTargetFields = new UniqueList<CardTypeElement>();
			UniqueList<CardTypeElement> cardTypesWithConRefFields = new UniqueList<CardTypeElement>();
			foreach (ComponentObject componentObject in informationSet.ComponentObjects.Values)
			{
				CardTypeElement cardTypeElement = componentObject.Language.CardTypeElement;
				if (!cardTypesDone.Contains(cardTypeElement))
				{
					cardTypesDone.Add(cardTypeElement);
					FieldDefinitions fds = ProjectConfiguration.Current.GetFieldDefinitions(cardTypeElement);
					if (fds.Exists("FISHTARGETS")) { cardTypesWithTargetFields.Add(cardTypeElement); }
					if (fds.Exists("FISHFRAGMENTLINKS")) { cardTypesWithConRefFields.Add(cardTypeElement); }
				}

				// Every object supplies its bare LogicalId as a key, whatever its card type.
				AddAssignment(componentObject.LogicalId, componentObject);
				if (cardTypesWithTargetFields.Contains(cardTypeElement))
					AddTargets(componentObject);
				if (cardTypesWithConRefFields.Contains(cardTypeElement))
					AddConRefs(componentObject);
			}
		}

		private void AddTargets(ComponentObject componentObject)
		{
			MultiStringFieldValue targets = (MultiStringFieldValue)componentObject.Language.FieldValues["FISHTARGETS"];
			foreach (string target in targets)
			{
				// For LogicalId "A" and target "t1" the key is "A#t1", and a conref must match
				// that text exactly.
				AddAssignment(componentObject.LogicalId + "#" + target, componentObject);
			}
		}

		private void AddConRefs(ComponentObject componentObject)
		{
			MultiStringFieldValue conrefs = (MultiStringFieldValue)componentObject.Language.FieldValues["FISHFRAGMENTLINKS"];
			foreach (string fragmentLink in conrefs)
			{
				// A value holding several space-separated links is split, and empty pieces are
				// dropped. "A#t1  B#t2" records both "A#t1" and "B#t2" for this object.
				if (fragmentLink.Contains(" "))
				{
					string[] splittedConRefs = fragmentLink.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
					foreach (string splittedConRef in splittedConRefs)
					{
						AddInUse(splittedConRef, componentObject);
					}
				}
				else
				{
					AddInUse(fragmentLink, componentObject);
				}
			}
		}
	}
}
