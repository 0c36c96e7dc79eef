/*
 * Works out which statuses an object may move to under a workflow StatusConfiguration and returns
 * them as a Lov. A Create overload builds the candidate list: with no current status it takes the
 * targets of initial-status entries, and otherwise it takes the targets of transitions that leave
 * that status. Both paths keep only entries whose user role and card type fit. Filter can then
 * narrow the list by testing each target's field filters against a card, and GetStatuses resolves
 * the remaining names to LOV values and applies the activity filter. The candidate list is the
 * only mutable state, so the calls run in the order Create, optional Filter, GetStatuses.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.Settings.Status;
using Dalvovia.RalreRa.Components.Settings.Status.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Enumerations = Dalvovia.RalreRa.Configuration.Enumerations;


namespace Dalvovia.RalreRa.Business.Helpers.Workflow
{
    internal class PossibleStatusTransitions
    {
        /// <summary>
        /// Candidate target statuses in the order they were found. The list can hold the same
        /// status more than once when several entries lead to it, and Filter replaces it with a new
        /// list.
        /// </summary>
        private List<ToStatus> _list = new List<ToStatus>();

        public StatusConfiguration StatusConfiguration { get; }

        /// <summary>
        /// Private so that instances come only from Create, which fills the list before returning
        /// it.
        /// </summary>
        private PossibleStatusTransitions(StatusConfiguration statusConfiguration)
        {
            StatusConfiguration = statusConfiguration;
        }

        /// <summary>Filter away all possible target statuses that has fieldfilters that don't match the card</summary>
        /// <param name="card"></param>
        public void Filter(LevelCard card)
        {
            // Builds a new list instead of removing in place, keeping in their original order only
            // the candidates whose field filters all match the card.
            var filteredList = new List<ToStatus>();
            foreach (var item in _list)
            {
                if (MatchFields(item, card))
                {
                    filteredList.Add(item);
                }
            }
            _list = filteredList;
        }

        public Lov GetStatuses(ActivityFilter activityFilter)
        {
            var lovValueManagement = new LOVValueManagement();
            // Only distinct names are passed, so a status reached by several entries is looked up
            // once.
            var lovValues = lovValueManagement.GetLOVValues(StatusConfiguration.StatusLovDefinition.Id, ToUniqueElementList(), true);

            var lovValueObjects = new LovValues();
            foreach (var lovValue in lovValues)
            {
                // Active keeps values with IsActive set, Inactive keeps the rest, and None or any
                // other filter keeps every value.
                switch (activityFilter)
                {
                    case ActivityFilter.Active:
                        {
                            if (lovValue.IsActive)
                            {
                                lovValueObjects.Add(new LovValue(lovValue));
                            }
                        }
                        break;
                    case ActivityFilter.Inactive:
                        {
                            if (!lovValue.IsActive)
                            {
                                lovValueObjects.Add(new LovValue(lovValue));
                            }
                        }
                        break;
                    case ActivityFilter.None:
                    default:
                        {
                            lovValueObjects.Add(new LovValue(lovValue));
                        }
                        break;
                }
            }

            return new Lov(StatusConfiguration.StatusLovDefinition, lovValueObjects);
        }

        private CardTypeElement GetCardTypeElement(ISHType ishObjectType)
        {
            // ISHNone maps to None, which turns off card-type matching; any other type is compared
            // at logical level.
            return ishObjectType == ISHType.ISHNone ? CardTypeElement.None : Enumerations.ToCardTypeElement(ishObjectType, ISHLevel.Logical);
        }

        /// <summary>
        /// Deduplicates by Name and keeps first-seen order; for example, names A, B, A give [A, B].
        /// </summary>
        private List<string> ToUniqueElementList()
        {
            var list = new List<string>();
            foreach (var item in _list)
            {
                if (!list.Contains(item.Name))
                {
                    list.Add(item.Name);
                }
            }
            return list;
        }

        /// <summary>
        /// A status with a null or empty user role is open to every caller, and otherwise the
        /// caller's roles must contain it. Null userRoles throws, but only when a role check
        /// actually runs, so it does not throw if there are no entries to check.
        /// </summary>
        private bool MatchUserRole(UniqueStringList userRoles, string statusUserRole)
        {
            if (userRoles == null) throw new RequiredParameterNotFoundException("userRoles");
            return (string.IsNullOrEmpty(statusUserRole) || userRoles.Contains(statusUserRole));
        }

        /// <summary>
        /// CardTypeElement.None accepts every target. Otherwise a target with no card types accepts
        /// any type, and a target that lists card types needs the filter to be among them.
        /// </summary>
        private bool MatchCardType(ToStatus toStatus, CardTypeElement cardTypeFilter)
        {
            if (cardTypeFilter == CardTypeElement.None)
                return true;
            return ((toStatus.CardTypes.Count == 0) || toStatus.CardTypes.Contains(cardTypeFilter));
        }

        /// <summary>
        /// A target without field filters always passes. Otherwise each field becomes a filter at
        /// the level derived from the card's type, and the loop returns false at the first
        /// mismatch, so all filters must match.
        /// </summary>
        private bool MatchFields(ToStatus toStatus, LevelCard card)
        {
            if (toStatus.Fields.Count == 0)
                return true;
            var ishLevel = Enumerations.GetISHLevel(card.CardTypeElement);
            var ishFilterFields = new IshFilterFields();
            foreach (var field in toStatus.Fields)
            {
                ishFilterFields.Add(new IshFilterField(field.Name, Enumerations.ToStringFast(ishLevel), field.Operator.ToString(), field.Value, Enumerations.ToStringFast(field.IshValueType), null));
            }
            var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFilterFields);
            var selectorService = new SelectorService(ishLevel);
            foreach (var filterFieldValue in filterFieldValues)
            {
                if (!selectorService.Match(card, filterFieldValue))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Initial-status path: each initial-status entry whose role matches adds all of its target
        /// statuses that pass the card-type check.
        /// </summary>
        private void Initialize(ISHType ishObjectType, UniqueStringList userRoles)
        {
            var cardTypeFilter = GetCardTypeElement(ishObjectType);

            foreach (var initialStatus in StatusConfiguration.InitialStatuses)
            {
                if (MatchUserRole(userRoles, initialStatus.UserRole))
                {
                    foreach (var toStatus in initialStatus.Statuses.Values)
                    {
                        if (MatchCardType(toStatus, cardTypeFilter))
                        {
                            _list.Add(toStatus);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Transition path: a transition counts only when its FromStatus string equals the current
        /// status element and both its role and its card type match.
        /// </summary>
        private void Initialize(ISHType ishObjectType, UniqueStringList userRoles, LOVValue fromStatus)
        {
            var cardTypeFilter = GetCardTypeElement(ishObjectType);


            foreach (var statusTransition in StatusConfiguration.StatusTransitions)
            {
                if ((statusTransition.FromStatus == fromStatus.Element) &&
                    MatchUserRole(userRoles, statusTransition.UserRole) &&
                    MatchCardType(statusTransition.ToStatus, cardTypeFilter))
                {
                    _list.Add(statusTransition.ToStatus);
                }
            }
        }

        public static PossibleStatusTransitions Create(StatusConfiguration statusConfiguration, ISHType ishObjectType, UniqueStringList userRoles)
        {
            var initialStatusTransitions = new PossibleStatusTransitions(statusConfiguration);
            initialStatusTransitions.Initialize(ishObjectType, userRoles);
            return initialStatusTransitions;
        }
        /// <summary>
        /// A null fromStatus falls back to the initial-status path, so an object with no current
        /// status gets the configured first statuses.
        /// </summary>
        public static PossibleStatusTransitions Create(StatusConfiguration statusConfiguration, ISHType ishObjectType, UniqueStringList userRoles, LOVValue fromStatus)
        {
            var statusTransitions = new PossibleStatusTransitions(statusConfiguration);
            if (fromStatus == null)
            {
                statusTransitions.Initialize(ishObjectType, userRoles);
            }
            else
            {
                statusTransitions.Initialize(ishObjectType, userRoles, fromStatus);
            }
            return statusTransitions;
        }
    }
}
