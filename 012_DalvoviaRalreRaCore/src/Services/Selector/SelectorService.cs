using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Interfaces.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterFieldValueQuery;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Generator;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
	/// <summary>
	/// Cards are a specific entry in the database handled with one or more tables; card is a set of resource fields and metadata fields (on multiple levels) having a 'CARD_ID' of Type 'Int64'. 
	/// - Additional filters can be applied after each other restricting further the results;
	/// - Levels are aspects to the way a card is split between multiple tables;
	/// </summary>
	public class SelectorService
    {
        /// <summary>
        /// One logger shared by every selector instance and subclass, because the field is static.
        /// </summary>
        protected static ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create();


        /// <summary>
        /// The configuration is fixed at construction, so the generators and the data access below
        /// all use the same project configuration.
        /// </summary>
        protected IProjectConfiguration Configuration { get; }
        internal SelectorServiceData SelectorServiceData { get; }
        internal FilterResultSetGenerator FilterResultSetGenerator { get; }
        internal FilterFieldValueQueryGenerator FilterFieldValueQueryGenerator { get; }
        /// <summary>
        /// The level of the cards this service returns. Every filter and refine step on this
        /// instance is checked against it or runs at it.
        /// </summary>
        internal ISHLevel RequestedLevel { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectorService"/> class.
        /// </summary>
        /// <param name="requestedLevel">The level of the cards returned. Examples 'logical' will provide cards suitable for the UI, 'none' could be used for background services requesting translationjobs. If your unsure what level to request use 'logical'.</param>
        /// <param name="projectConfiguration">optional projectConfiguration. The selectorservice by default will use the current projectconfiguration. Allow by a parameter this to be overruled likely usefull in test environments.</param>
        public SelectorService(ISHLevel requestedLevel, IProjectConfiguration projectConfiguration = null)
        {
            // RequestedLevel must be set before the generators are built, because
            // FilterResultSetGenerator receives it at construction.
            RequestedLevel = requestedLevel;
            // When no configuration is passed, the process-wide current project configuration is
            // used. Tests can pass their own.
            Configuration = projectConfiguration ?? ProjectConfiguration.Current;
            FilterResultSetGenerator = new FilterResultSetGenerator(Configuration, RequestedLevel);
            FilterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(Configuration);
            // The factory picks the Oracle or SQL Server data access from the configuration, so
            // callers never choose the database themselves.
            SelectorServiceData = SelectorServiceData.Create(Configuration);
        }

        /// <summary>
        /// .Filter is a starting point for filtering given an cardType and first filterValue. There are many things that can be influenced regarding how a filter will return results (especially for versionables). ⏎  
        /// When filtered out the read-permission is applied restricting access given the user and his/her user-group. The results are further restricted by the status profile and the versionKeyword that is provided.⏎  
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, string id, CardTypes cardTypes)
        {
            // A single identifier is wrapped in a one-item list so it shares the list-based path.
            // No field condition is applied here.
            FilterByIds(out objectFilterResultSet, new UniqueStringList(id), cardTypes);
        }

        /// <summary>
        /// .Refine allows a returned filterResultSet to be further refined given the filters provided. 
        /// </summary>
        public void Refine(ref ObjectFilterResultSet filterResultSet, FilterFieldValues filterFieldValues)
        {
            // The cast selects the interface overload. Without it this call would bind back to
            // itself and recurse.
            Refine((IFilterResultSet)filterResultSet, filterFieldValues);
        }

        /// <summary>
        /// .Refine allows a returned filterResultSet to be further refined given the filters provided. 
        /// </summary>
        public void Refine(IFilterResultSet filterResultSet, FilterFieldValues filterFieldValues)
        {
            // An empty or null result set has nothing to narrow, so it returns unchanged and only
            // a debug line is logged.
            if (filterResultSet == null || filterResultSet.Count == 0)
            {
                LogService.Debug("After the starting filter there are no records left to refine.");
                return;
            }
            // No conditions means the result set stays as it is.
            if (filterFieldValues == null || filterFieldValues.Count == 0)
            {
                return; // nothing to do
            }
            // Only conditions not yet applied are processed, so a FilterFieldValues reused across
            // calls does not query again for fields already applied. ToList takes a snapshot
            // because FilterApplied is set inside the loop.
            foreach (FilterFieldValue filterFieldValue in filterFieldValues.List.Where(value => !value.FilterApplied).ToList())
            {
                // Each condition works on the card ids of its own level. One result set can hold
                // different ids per level.
                ISHLevel fieldLevel = filterFieldValue.IshLevel;
                List<long> cardListToFilter = filterResultSet.GetCardIds(fieldLevel).ToList();
                // The original count is kept so the result set is only rewritten when the
                // condition actually removed cards.
                int oldcount = cardListToFilter.Count;
                // When no cards are left on this level, the condition is skipped and stays
                // unflagged, so a later Refine can still apply it.
                if (oldcount > 0)
                {
                    TimerToken timerToken = LogService.TimerBegin($"Processing field '{filterFieldValue.FieldDefinition.Element}' on level '{fieldLevel.ToStringFast().ToLower(System.Globalization.CultureInfo.InvariantCulture)}'");
                    DataSet remainingCardList = new DataSet();
                    // The query is generated once per condition and reused for every database
                    // round below.
                    var filterFieldValueQuery = FilterFieldValueQueryGenerator.Generate(filterFieldValue);
                    // The loop ends only once cardListToFilter is empty. Each pass merges its rows
                    // into remainingCardList.
                    while (cardListToFilter.Count > 0)
                    { 
                        remainingCardList.Merge(SelectorServiceData.Refine(filterFieldValueQuery, cardListToFilter));
                    }
                    // Done with filtering
                    UniqueLongList newCardList = ToCardIdList(remainingCardList);
                    // The flag is set only after the condition has run, so a failed query leaves
                    // it eligible for a retry.
                    filterFieldValue.FilterApplied = true;
                    LogService.Debug($"Remaining cards after applying filter on field '{filterFieldValue.FieldDefinition.Element}' on level '{fieldLevel.ToStringFast().ToLower(System.Globalization.CultureInfo.InvariantCulture)}': {newCardList.Count.ToString()}/{oldcount.ToString()}");
                    LogService.TimerEnd(timerToken, $"Processing field '{filterFieldValue.FieldDefinition.Element}' on level '{fieldLevel.ToStringFast().ToLower(System.Globalization.CultureInfo.InvariantCulture)}'");
                    // Keep is called only on a change. Example: 120 ids before and 120 after means
                    // nothing is rewritten, while 120 before and 45 after keeps only those 45 on
                    // this level.
                    if (newCardList.Count != oldcount)
                    {
                        filterResultSet.Keep(newCardList, fieldLevel);
                    }
                }
                else
                {
                    LogService.Debug($"Skipping filtering on field '{filterFieldValue.FieldDefinition.Element}' because no remaining cards on level '{fieldLevel.ToStringFast().ToLower(System.Globalization.CultureInfo.InvariantCulture)}'");
                }
            }
        }

        /// <summary>
        /// .Match asks the question "does this card has a certain value" returning the result as true or false.
        /// This could be usefull if we need to grant someone access to a card based on a value existing or not.
        /// </summary>
        public bool Match(LevelCard card, FilterFieldValue filterFieldValue)
        {
            // A condition may only be tested against a card of the same level, because card ids
            // differ per level.
            if (card.IshLevel != filterFieldValue.IshLevel) {throw new SystemFailureException("You are only allowed to check a field on that level card.");}
            var filterFieldValueQuery = FilterFieldValueQueryGenerator.Generate(filterFieldValue);
            // The same Refine query is run for exactly one card id.
            List<long> listOfOne = new List<long> {card.CardId};
            UniqueLongList resultIdList = ToCardIdList(SelectorServiceData.Refine(filterFieldValueQuery, listOfOne));
            // True only when the single card comes back. An empty result gives false.
            return resultIdList.Count != 0 && resultIdList[0] == card.CardId;
        }

        /// <summary>
        /// Marks a condition as consumed so a later Refine skips it. A null condition is ignored.
        /// </summary>
        protected static void FlagFilterApplied(FilterFieldValue filterFieldValue)
        {
            if (filterFieldValue != null){
                filterFieldValue.FilterApplied = true;
            }
        }

        /// <summary>
        /// Selects every card of the given card types at RequestedLevel, with no field condition.
        /// </summary>
        protected void FilterByCardTypes(out ObjectFilterResultSet objectFilterResultSet, CardTypes cardTypes)
        {
            // The out value is cleared first so the finally block can log safely even when the
            // generator throws.
            objectFilterResultSet = null;
            TimerToken token = LogService.TimerBegin();
            try
            {
                LogService.DebugVariables(new[] { "requestedLevel", "cardTypes" }, new object[] { RequestedLevel, cardTypes.ToString(Authorization.Current.MultiValueSeparator) });
                objectFilterResultSet = FilterResultSetGenerator.Get(cardTypes);
            }
            finally{LogService.TimerEnd(token, objectFilterResultSet == null ? "" : string.Format("FilterResultSet contains {0} records", objectFilterResultSet.Count));}
        }

        /// <summary>
        /// Selects cards of the given types that match the given field conditions. Only the levels
        /// none and logical are supported; any other level throws before the database is queried.
        /// </summary>
        protected void FilterByCardTypes(out ObjectFilterResultSet objectFilterResultSet, CardTypes cardTypes, FilterFieldValues filterFieldValues)
        {
            objectFilterResultSet = null;
            TimerToken token = LogService.TimerBegin();
            try
            {
                LogService.DebugVariables(new[] { "requestedLevel", "cardTypes", "filterFieldValues" }, new object[] { RequestedLevel, cardTypes.ToString(Authorization.Current.MultiValueSeparator), filterFieldValues });
                FilterResultSetQueryType filterResultSetQueryType;
                switch (RequestedLevel)
                {
                    case ISHLevel.None:
                        filterResultSetQueryType = FilterResultSetQueryType.none;
                        break;
                    case ISHLevel.Logical:
                        filterResultSetQueryType = FilterResultSetQueryType.logical;
                        break;
                    default:
                        throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("This method is only implemented for the levels 'none' and 'logical'. ");
                }
                // Only conditions still pending are checked. Conditions already applied may sit on
                // another level because they are no longer used here.
                foreach (FilterFieldValue filterFieldValue in filterFieldValues)
                {
                    if (filterFieldValue.FilterApplied == false) // trying to be smart adding the ability to retry multiple times; lets try to prevent mistakes/bugs by forcing the user to send only valid fields
                    {
                        // A pending condition on a level other than RequestedLevel is rejected,
                        // since this query runs at a single level.
                        if (filterFieldValue.IshLevel != RequestedLevel)
                        {
                            throw new InvalidParameterException("ISHLevel", filterFieldValue.IshLevel.ToString(), string.Format("The level conflicts with the requested level '{0}'", RequestedLevel));
                        }
                    }
                }
                // The whole FilterFieldValues is passed on. Which conditions the generator
                // consumes is decided there.
                objectFilterResultSet = FilterResultSetGenerator.GetList(filterResultSetQueryType, cardTypes, filterFieldValues);
            }
            finally{LogService.TimerEnd(token, objectFilterResultSet == null ? "" : string.Format("FilterResultSet contains {0} records", objectFilterResultSet.Count));}
        }

        /// <summary>
        /// Selects cards by their string identifiers within the given card types.
        /// </summary>
        protected void FilterByIds(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList ids, CardTypes cardTypes)
        {
            objectFilterResultSet = null;
            TimerToken token = LogService.TimerBegin();
            try
            {
                LogService.DebugVariables(new[] { "requestedLevel", "logicalIds", "cardTypes" }, new object[] { RequestedLevel, ids, cardTypes.ToString(Authorization.Current.MultiValueSeparator) });
                objectFilterResultSet = FilterResultSetGenerator.Get(ids, cardTypes);
            }
            finally{LogService.TimerEnd(token, objectFilterResultSet == null ? "" : string.Format("FilterResultSet contains {0} records", objectFilterResultSet.Count));}
        }

        /// <summary>
        /// Same as FilterByIds, with one optional field condition folded into the same query. A
        /// null condition falls back to the plain identifier lookup.
        /// </summary>
        protected void FilterByIds(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList ids, CardTypes cardTypes, FilterFieldValue filterFieldValue)
        {
            objectFilterResultSet = null;
            TimerToken token = LogService.TimerBegin();
            try
            {
                LogService.DebugVariables(new[] { "requestedLevel", "logicalIds", "cardTypes", "filterFieldValue" }, new object[] { RequestedLevel, ids, cardTypes.ToString(Authorization.Current.MultiValueSeparator), filterFieldValue });
                if (filterFieldValue != null)
                {
                    FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator();
                    FilterFieldValueQueryClause filterFieldValueQueryClause = filterFieldValueQueryGenerator.Generate(filterFieldValue);
                    objectFilterResultSet = FilterResultSetGenerator.Get(ids, cardTypes, filterFieldValueQueryClause);
                    // The condition is flagged only after the query returned, so a later Refine
                    // does not apply it a second time.
                    FlagFilterApplied(filterFieldValue);
                }
                else
                {
                    objectFilterResultSet = FilterResultSetGenerator.Get(ids, cardTypes);
                }
            }
            finally{LogService.TimerEnd(token, objectFilterResultSet == null ? "" : string.Format("FilterResultSet contains {0} records", objectFilterResultSet.Count));}
        }

        /// <summary>
        /// Selects cards by numeric card id at the given level. The level may differ from
        /// RequestedLevel.
        /// </summary>
        protected void FilterByCardIds(out ObjectFilterResultSet objectFilterResultSet, UniqueLongList cardIds, ISHLevel level, CardTypes cardTypes)
        {
            objectFilterResultSet = null;
            TimerToken token = LogService.TimerBegin();
            try
            {
                LogService.DebugVariables(new[] { "requestedLevel", "cardIds", "level", "cardTypes" }, new object[] { RequestedLevel, cardIds, level, cardTypes.ToString(Authorization.Current.MultiValueSeparator) });
                objectFilterResultSet = FilterResultSetGenerator.Get(cardIds, level, cardTypes);
            }
            finally{LogService.TimerEnd(token, objectFilterResultSet == null ? "" : string.Format("FilterResultSet contains {0} records", objectFilterResultSet.Count));}
        }

        /// <summary>
        /// Same as FilterByCardIds, with one optional field condition folded into the same query. A
        /// null condition falls back to the plain id lookup.
        /// </summary>
        protected void FilterByCardIds(out ObjectFilterResultSet objectFilterResultSet, UniqueLongList cardIds, ISHLevel level, CardTypes cardTypes, FilterFieldValue filterFieldValue)
        {
            objectFilterResultSet = null;
            TimerToken token = LogService.TimerBegin();
            try
            {
                LogService.DebugVariables(new[] { "requestedLevel", "cardIds", "level", "cardTypes", "filterFieldValue" }, new object[] { RequestedLevel, cardIds, level, cardTypes.ToString(Authorization.Current.MultiValueSeparator), filterFieldValue });
                if (filterFieldValue != null)
                {
                    FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator();
                    FilterFieldValueQueryClause filterFieldValueQueryClause = filterFieldValueQueryGenerator.Generate(filterFieldValue);
                    objectFilterResultSet = FilterResultSetGenerator.Get(cardIds, level, cardTypes, filterFieldValueQueryClause);
                    // The condition is flagged as applied so a later Refine skips it.
                    FlagFilterApplied(filterFieldValue);
                }
                else
                {
                    objectFilterResultSet = FilterResultSetGenerator.Get(cardIds, level, cardTypes);
                }
            }
            finally{LogService.TimerEnd(token, objectFilterResultSet == null ? "" : string.Format("FilterResultSet contains {0} records", objectFilterResultSet.Count));}
        }

        /// <summary>
        /// Selects the latest version for each logical id, narrowed by branch and sort version.
        /// versionKeyword is only logged here and is not passed to the generator.
        /// </summary>
        protected void FilterLatestVersion(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList logicalIds, CardTypes cardTypes, VersionKeyword versionKeyword, List<String> branchNumber, string sortVersion)
        {
            objectFilterResultSet = null;
            TimerToken token = LogService.TimerBegin();
            try
            {
                LogService.DebugVariables(new[] { "requestedLevel", "logicalIds", "cardTypes", "versionKeyword", "branchNumber", "sortVersion" }, new object[] { RequestedLevel, logicalIds, cardTypes.ToString(Authorization.Current.MultiValueSeparator), versionKeyword, branchNumber, sortVersion });
                objectFilterResultSet = FilterResultSetGenerator.GetLatestVersion(logicalIds, cardTypes, branchNumber, sortVersion);
            }
            finally{LogService.TimerEnd(token, objectFilterResultSet == null ? "" : string.Format("FilterResultSet contains {0} records", objectFilterResultSet.Count));}
        }

        /// <summary>
        /// Reads CARD_ID from the first table. A null DataSet or one without tables gives an empty
        /// list. Duplicates across merged batches collapse because the list is unique.
        /// </summary>
        private static UniqueLongList ToCardIdList(DataSet remainingCardList)
        {
            UniqueLongList idList = new UniqueLongList();
            if (remainingCardList == null) {return idList; }
            if (remainingCardList.Tables.Count <= 0) { return idList; }   // when no results are returned there is no table index 0
            foreach (DataRow remainingRow in remainingCardList.Tables[0].Rows)
            {
                idList.Add(IshConverter.ToLong("CardId", remainingRow["CARD_ID"]));
            }
            return idList;
        }
    }
}
