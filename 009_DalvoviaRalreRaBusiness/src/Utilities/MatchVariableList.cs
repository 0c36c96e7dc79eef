/*
 * Checks variable assignments and uses across the component objects of an information set. In a
 * single pass, the constructor reads FISHVARASSIGNED into Assigned and FISHVARINUSE into InUse,
 * for card types whose field definitions contain those fields. GetLogEntries first reports
 * variables assigned more than once, then variables used but never assigned, with one error per
 * object involved.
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
	internal class MatchVariableList : MatchList
	{
		public MatchVariableList(ComponentInformationSet informationSet)
		{
			Initialize(informationSet);
		}

		/// <summary>
		/// Both checks read the dictionaries the constructor filled. No LogicalId is added as a key
		/// here, so only variable names from FISHVARASSIGNED can resolve a use.
		/// </summary>
		public override List<LogEntry> GetLogEntries()
		{
			List<LogEntry> xReturn = new List<LogEntry>();
			foreach (KeyValuePair<string, List<ComponentObject>> assignedItem in Assigned)
			{
				// A count above one marks a duplicate. Two objects assigning "x" give two entries,
				// and one object listing "x" twice in its field also gives two.
				if (assignedItem.Value.Count > 1)
				{
					foreach (ComponentObject componentObject in assignedItem.Value)
					{
						// Resolution is passed for every object type, not only for illustrations.
						RelatedInfoLanguageWithStatus rif = new RelatedInfoLanguageWithStatus(componentObject.LogicalId, componentObject.IshType.ToStringFast(), string.Empty, componentObject.Logical.CardId.ToString(), componentObject.Version.CardId.ToString(), componentObject.Version.VersionNumber.ToString(), componentObject.Language.CardId.ToString(), componentObject.Language.DocumentLanguage, componentObject.Language.Resolution, componentObject.Language.Status.ToString());
						xReturn.Add(new LogEntry(LogType.error, new DuplicateVariableAssignmentInPublicationException(assignedItem.Key, componentObject.LogicalId, componentObject.VersionNumber.ToString(), componentObject.DocumentLanguage, rif, new RelatedInfoVariable(assignedItem.Key))));
					}
				}
			}

			foreach (KeyValuePair<string, List<ComponentObject>> inUseItem in InUse)
			{
				// A variable that is both duplicated and used is reported only as a duplicate,
				// because it is present in Assigned.
				if (!Assigned.ContainsKey(inUseItem.Key))
				{
					foreach (ComponentObject componentObject in inUseItem.Value)
					{
						RelatedInfoLanguageWithStatus rif = new RelatedInfoLanguageWithStatus(componentObject.LogicalId, componentObject.IshType.ToStringFast(), string.Empty, componentObject.Logical.CardId.ToString(), componentObject.Version.CardId.ToString(), componentObject.Version.VersionNumber.ToString(), componentObject.Language.CardId.ToString(), componentObject.Language.DocumentLanguage, componentObject.Language.Resolution, componentObject.Language.Status.ToString());
						xReturn.Add(new LogEntry(LogType.error, new VariableNotResolvedException(inUseItem.Key, componentObject.LogicalId, componentObject.VersionNumber.ToString(), componentObject.DocumentLanguage, rif, new RelatedInfoVariable(inUseItem.Key))));
					}
				}
			}
			return xReturn;
		}

		/// <summary>
		/// Field definitions are fetched once per distinct card type. If an object's card type
		/// lacks one of the fields, that object's values for it never enter the dictionaries.
		/// </summary>
		private void Initialize(ComponentInformationSet informationSet)
		{
			UniqueList<CardTypeElement> cardTypesDone = new UniqueList<CardTypeElement>();
			UniqueList<CardTypeElement> cardTypesWithVariableAssignmentsFields = new UniqueList<CardTypeElement>();
			UniqueList<CardTypeElement> cardTypesWithVariablesInUseFields = new UniqueList<CardTypeElement>();
			foreach (ComponentObject componentObject in informationSet.ComponentObjects.Values)
			{
				CardTypeElement cardTypeElement = componentObject.Language.CardTypeElement;
				if (!cardTypesDone.Contains(cardTypeElement))
				{
					cardTypesDone.Add(cardTypeElement);
					FieldDefinitions fds = ProjectConfiguration.Current.GetFieldDefinitions(cardTypeElement);
					if (fds.Exists("FISHVARASSIGNED")) { cardTypesWithVariableAssignmentsFields.Add(cardTypeElement); }
					if (fds.Exists("FISHVARINUSE")) { cardTypesWithVariablesInUseFields.Add(cardTypeElement); }
				}

				if (cardTypesWithVariableAssignmentsFields.Contains(cardTypeElement))
					AddVariableAssignments(componentObject);
				if (cardTypesWithVariablesInUseFields.Contains(cardTypeElement))
					AddVariablesInUse(componentObject);
			}
		}

		private void AddVariableAssignments(ComponentObject componentObject)
		{
			// The cast throws InvalidCastException if the field holds another value type.
			MultiStringFieldValue variablesAssigned = (MultiStringFieldValue)componentObject.Language.FieldValues["FISHVARASSIGNED"];
			foreach (string variableAssigned in variablesAssigned)
			{
				AddAssignment(variableAssigned, componentObject);
			}
		}

		private void AddVariablesInUse(ComponentObject componentObject)
		{
			MultiStringFieldValue variablesUsed = (MultiStringFieldValue)componentObject.Language.FieldValues["FISHVARINUSE"];
			foreach (string variableUsed in variablesUsed)
			{
				// Each use adds the object again, so a variable used twice in one object and never
				// assigned gives two entries.
				AddInUse(variableUsed, componentObject);
			}
		}
	}

}
