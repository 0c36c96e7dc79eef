/*
 * Reports hyperlinks whose target no component object in the information set supplies. The
 * constructor walks all objects once. It fills Assigned with each LogicalId and with
 * LogicalId#target keys from FISHTARGETS, and fills InUse with FISHHYPERLINKS values.
 * GetLogEntries then compares the two dictionaries, so it gives a useful result only after
 * construction.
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
	/// Collect HyperLinks in use and assigned
	/// </summary>
	internal class MatchHyperLinkList : MatchList
	{
		public MatchHyperLinkList(ComponentInformationSet informationSet)
		{
			Initialize(informationSet);
		}

		/// <summary>
		/// A missing key used by several objects yields one HyperlinkTargetMissingException entry
		/// per object. Assigned keys that nothing links to produce no entry.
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
						// Resolution is filled only for illustrations; other types pass an empty
						// string.
						string resolution = componentObject.IshType == ISHType.ISHIllustration ? componentObject.Language.Resolution : string.Empty;
						string languageId = componentObject.Language.CardId.ToString();
						string status = componentObject.Language.Status.ToString();
						RelatedInfoLanguageWithStatus rif = new RelatedInfoLanguageWithStatus(objectId, objectType, string.Empty,  logicalId,  versionId, versionNumber, languageId, documentLanguage, resolution, status);
						xReturn.Add(new LogEntry(LogType.error, new HyperlinkTargetMissingException(inUseItem.Key, objectId, versionNumber, documentLanguage, rif, new RelatedInfoHyperlink(inUseItem.Key))));
					}
				}
			}
			return xReturn;
		}

		/// <summary>
		/// Each card type is checked against the configuration once and cached in the two lists, so
		/// the field lookup is not repeated for every object.
		/// </summary>
		private void Initialize(ComponentInformationSet informationSet)
		{
			UniqueList<CardTypeElement> cardTypesDone = new UniqueList<CardTypeElement>();
			UniqueList<CardTypeElement> cardTypesWithTargetFields = new UniqueList<CardTypeElement>();
			UniqueList<CardTypeElement> cardTypesWithHyperLinkFields = new UniqueList<CardTypeElement>();
			foreach (ComponentObject componentObject in informationSet.ComponentObjects.Values)
			{
				CardTypeElement cardTypeElement = componentObject.Language.CardTypeElement;
				if (!cardTypesDone.Contains(cardTypeElement))
				{
					cardTypesDone.Add(cardTypeElement);
					FieldDefinitions fds = ProjectConfiguration.Current.GetFieldDefinitions(cardTypeElement);
					if (fds.Exists("FISHTARGETS")) { cardTypesWithTargetFields.Add(cardTypeElement); }
					if (fds.Exists("FISHHYPERLINKS")) { cardTypesWithHyperLinkFields.Add(cardTypeElement); }
				}

				AddAssignment(componentObject.LogicalId, componentObject);
				if (cardTypesWithTargetFields.Contains(cardTypeElement))
					AddTargets(componentObject);
				if (cardTypesWithHyperLinkFields.Contains(cardTypeElement))
					AddHyperLinks(componentObject);
			}
		}

		private void AddTargets(ComponentObject componentObject)
		{
			MultiStringFieldValue targets = (MultiStringFieldValue)componentObject.Language.FieldValues["FISHTARGETS"];
			foreach (string target in targets)
			{
				// Target "t1" on object "A" becomes key "A#t1". A hyperlink must match this
				// exactly, because the dictionary's default string comparison is case-sensitive.
				AddAssignment(componentObject.LogicalId + "#" + target, componentObject);
			}
		}

		private void AddHyperLinks(ComponentObject componentObject)
		{
			MultiStringFieldValue hyperLinks = (MultiStringFieldValue)componentObject.Language.FieldValues["FISHHYPERLINKS"];
			foreach (string hyperLink in hyperLinks)
			{
				// Each stored value is used whole as a key, without splitting on spaces. A value
				// repeated in the field is recorded twice and so reports twice if it is
				// unresolved.
				AddInUse(hyperLink, componentObject);
			}
		}
	}
}
