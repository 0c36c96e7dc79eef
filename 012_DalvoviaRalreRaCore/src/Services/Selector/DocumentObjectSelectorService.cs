using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector.FilterFieldValueQuery;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
    /// <summary>
    /// Responsible for selecting one or more objects
    /// </summary>
    public class DocumentObjectSelectorService : SelectorService
    {
        /// <summary>
        /// Prepares all necessary variables to call the Filter method(s).
        /// Creating a DocumentObjectSelectorService instance always becomes before filtering.
        /// </summary>        
        /// <param name="requestedLevel">Level which will be accessible after filtering</param>
        public DocumentObjectSelectorService(Configuration.ISHLevel requestedLevel)
            : base(requestedLevel, null)
        {
        }

        /// <summary>
        /// All objects are addressed by information in their nearest parent. The starting point of the selector mechanism is a value set.
        /// </summary>
        /// <param name="objectFilterResultSet">Resultset of object loaded data.</param>
        /// <param name="cardTypes">Folder identifiers</param>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, CardTypes cardTypes)
        {
            FilterByCardTypes(out objectFilterResultSet, cardTypes);
        }

        #region filtering objects
        /// <summary>
        /// Selects objects based on folderIds.
        /// </summary>
        /// <param name="objectFilterResultSet">Resultset of object loaded data.</param>
        /// <param name="cardTypes">Array of cardTypes</param>
        /// <param name="filterFieldValues"></param>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, CardTypes cardTypes, FilterFieldValues filterFieldValues)
        {
            FilterByCardTypes(out objectFilterResultSet, cardTypes, filterFieldValues);
        }

        /// <summary>
        /// Selects objects based on logicalIds.
        /// </summary>
        /// <param name="objectFilterResultSet">Resultset of object loaded data.</param>
        /// <param name="ids">Ids of objects</param>
        /// <param name="cardTypes">Array of cardTypes</param>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList ids, CardTypes cardTypes)
        {
            FilterByIds(out objectFilterResultSet, ids, cardTypes);
        }

        /// <summary>
        /// Selects objects using an objectTree traversal. Based on a carId.
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, long cardId, Configuration.ISHLevel level, CardTypes cardTypes)
        {
            // The single card id is wrapped in a list so that the list overload does the work.
            Filter(out objectFilterResultSet, new UniqueLongList(cardId), level, cardTypes);
        }

        /// <summary>
        /// Selects objects using an objectTree traversal. Based on a list of cards.
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueLongList cardIds, Configuration.ISHLevel level, CardTypes cardTypes)
        {
            FilterByCardIds(out objectFilterResultSet, cardIds, level, cardTypes);
        }

        /// <summary>
        /// Selects objects using an objectTree traversal. Based on a list of cards.
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueLongList cardIds, Configuration.ISHLevel level, CardTypes cardTypes,
            FilterFieldValue filterFieldValue)
        {
            FilterByCardIds(out objectFilterResultSet, cardIds, level, cardTypes, filterFieldValue);
        }

        /// <summary>
        /// Filters on computedstatus = given statustype.
        /// </summary>
        /// <param name="objectFilterResultSet">Resultset of object loaded data.</param>
        /// <param name="cardTypes">Array of cardTypes</param>
        /// <param name="version">should be passed null when we are not interested in specific branches.</param>
        /// <param name="branchNumber">should be passed null when we are not interested in specific branches.</param>
        /// <param name="language">should be passed null when we are not interested in specific languages.</param>
        /// <param name="resolution">should be passed null when we are not interested in specific resolution IDs.</param>
        /// <param name="statusType">Valid values - Grouping =1, ApprovalOrStale = 2 and Stale= 4.</param>
        /// <param name="filterFieldValue"></param>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber,
            LOVFilterFieldValue language, LOVFilterFieldValue resolution, NumberFilterFieldValue statusType, FilterFieldValue filterFieldValue)
        {
            // The out parameter is cleared before the try block because the finally block reads it
            // to build the timer message.
            objectFilterResultSet = null;
            TimerToken filterTimer = LogService.TimerBegin("");
            try
            {
                // cardTypes is formatted for the log before any filtering, so a null cardTypes
                // fails here. The separator comes from the current authorization, which must be
                // available.
                LogService.DebugVariables(new string[] { "requestedLevel", "cardTypes", "version", "branchNumber", "language", "resolution", "statusType", "filterFieldValue" }, new object[] { RequestedLevel, cardTypes.ToString(Identity.Authorization.Current.MultiValueSeparator), version, branchNumber, language, resolution, statusType, filterFieldValue });
                FilterFieldValues filterFieldValues = new FilterFieldValues();
                // The single value is stored under key 1, the same number that the other overloads
                // pass to Generate for their filter field clause. The collection overload this
                // calls only accepts RequestedLevel Language, so this overload inherits that rule.
                filterFieldValues.Add(1, filterFieldValue);
                // The overload called here starts its own timer, so one search writes two timer
                // entries, and this method's entry also includes the cost of wrapping the value.
                Filter(out objectFilterResultSet, cardTypes, version, branchNumber, language, resolution, statusType, filterFieldValues);
            }
            finally
            {
                // This runs in finally, so the elapsed time is logged even when filtering throws.
                // In that case the result is null and the message is empty.
                LogService.TimerEnd(
                    filterTimer,
                    objectFilterResultSet == null ? "" : $"FilterResultSet contains {objectFilterResultSet.Count} records"
                );
            }
        }

        /// <summary>
        /// The objects of the logical ids, restricted to the given version and branch.
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList logicalIds, CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber)
        {
            Filter(out objectFilterResultSet, logicalIds, cardTypes, version, branchNumber, null, null, null, null);
        }

        /// <summary>
        /// As the overload below, without a further field filter.
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList logicalIds, CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber,
            LOVFilterFieldValue language, LOVFilterFieldValue resolution, NumberFilterFieldValue statusType)
        {
            Filter(out objectFilterResultSet, logicalIds, cardTypes, version, branchNumber, language, resolution, statusType, null);
        }

        /// <summary>
        /// Filters on computedstatus = given statustype.
        /// </summary>
        /// <param name="objectFilterResultSet">Resultset of object loaded data.</param>
        /// <param name="logicalIds"></param>
        /// <param name="cardTypes">Valid values - CardFolderCondition.Event, CardFolderCondition.Reference, CardFolderCondition.ResourcesFolder etc. And also different combinations with CardFolderCondition.Recursive and Self.</param>
        /// <param name="version">should be passed null when we are not interested in specific branches.</param>
        /// <param name="branchNumber">should be passed null when we are not interested in specific branches.</param>
        /// <param name="language">should be passed null when we are not interested in specific languages.</param>
        /// <param name="resolution">should be passed null when we are not interested in specific resolution IDs.</param>
        /// <param name="statusType">Valid values - Grouping =1, ApprovalOrStale = 2 and Stale= 4.</param>
        /// <param name="filterFieldValue"></param>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList logicalIds, CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber,
            LOVFilterFieldValue language, LOVFilterFieldValue resolution, NumberFilterFieldValue statusType, FilterFieldValue filterFieldValue)
        {
            // The out parameter is cleared before the try block because the finally block reads
            // it.
            objectFilterResultSet = null;
            TimerToken filterTimer = LogService.TimerBegin("");
            try
            {
                FilterFieldValueQueryClause filterFieldValueQueryClause = null;
                if (filterFieldValue != null)
                {
                    FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(null);
                    // A clause is built only when a filter field value is given. Otherwise null is
                    // passed to Get.
                    filterFieldValueQueryClause = filterFieldValueQueryGenerator.Generate(filterFieldValue, 1);
                }

                // The log is written after the filter clause has been generated, so an exception
                // from Generate means the inputs are never logged.
                LogService.DebugVariables(new string[] { "requestedLevel", "logicalIds", "cardTypes", "version", "branchNumber", "language", "resolution", "statusType", "filterFieldValue" }, new object[] { RequestedLevel, logicalIds, cardTypes.ToString(Identity.Authorization.Current.MultiValueSeparator), version, branchNumber, language, resolution, statusType, filterFieldValue });
                // The levels form a hierarchy. Language accepts every filter. Version rejects
                // language and resolution. Any other level also rejects version. A conflicting
                // filter throws before any search runs, so the result stays null and the timer
                // logs an empty message.
                if (RequestedLevel == ISHLevel.Language)
                {
                    FilterFieldValueQueryClause statusQuery = null;
                    if (statusType != null)
                    {
                        FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(null);
                        // The status clause is generated with 2 while the filter field clause uses
                        // 1, and both clauses go into the same Get call. Keep the two numbers
                        // distinct when changing either one.
                        statusQuery = filterFieldValueQueryGenerator.Generate(statusType, 2);
                    }
                    // statusType is turned into a clause only at Language level. The Version
                    // branch and the last branch do not pass it on, and they do not reject it
                    // either.
                    objectFilterResultSet = FilterResultSetGenerator.Get(logicalIds, cardTypes, version, branchNumber, language, resolution, statusQuery, filterFieldValueQueryClause);
                }
                else if (RequestedLevel == ISHLevel.Version)
                {
                    if (language != null || resolution != null)
                    {
                        // Language and resolution apply to language variants, which do not exist
                        // at Version level.
                        throw new SystemFailureException("Filtering on the language level conflicts with requested level 'version'.");
                    }
                    objectFilterResultSet = FilterResultSetGenerator.Get(logicalIds, cardTypes, version, branchNumber, filterFieldValueQueryClause);
                }
                else
                {
                    if (language != null || resolution != null)
                    {
                        throw new SystemFailureException("Filtering on the language level conflicts with requested level 'logical'.");
                    }
                    if (version != null)
                    {
                        // This branch covers every level other than Language and Version, so the
                        // message takes the level name from RequestedLevel.
                        throw new SystemFailureException($"Filtering on the version level conflicts with requested level '{RequestedLevel.ToString()}'.");
                    }
                    objectFilterResultSet = FilterResultSetGenerator.Get(logicalIds, cardTypes, filterFieldValueQueryClause);
                }

                // The flags are set only after Get has returned, so a search that throws leaves
                // every filter unflagged. They are set for every argument, including ones that are
                // null.
                FlagFilterApplied(version);
                FlagFilterApplied(branchNumber);
                FlagFilterApplied(language);
                FlagFilterApplied(resolution);
                FlagFilterApplied(statusType);
                FlagFilterApplied(filterFieldValue);
            }
            finally
            {
                LogService.TimerEnd(
                    filterTimer,
                    objectFilterResultSet == null ? "" : $"FilterResultSet contains {objectFilterResultSet.Count} records"
                );
            }
        }

        /// <summary>
        /// Filters on computedstatus = given statustype.
        /// </summary>
        /// <param name="objectFilterResultSet">Resultset of object loaded data.</param>
        /// <param name="cardTypes">Valid values - CardFolderCondition.Event, CardFolderCondition.Reference, CardFolderCondition.ResourcesFolder etc. And also different combinations with CardFolderCondition.Recursive and Self.</param>
        /// <param name="version">null if you are not interested in certain version</param>
        /// <param name="branchNumber">should be passed null when we are not interested in specific branches.</param>
        /// <param name="language">should be passed null when we are not interested in specific languages.</param>
        /// <param name="resolution">should be passed null when we are not interested in specific resolution IDs.</param>
        /// <param name="statusType">Valid values - Grouping =1, ApprovalOrStale = 2 and Stale= 4.</param>
        /// <param name="filterFieldValues"></param>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber,
            LOVFilterFieldValue language, LOVFilterFieldValue resolution, NumberFilterFieldValue statusType, FilterFieldValues filterFieldValues)
        {
            // Here the timer starts before the out parameter is cleared.
            TimerToken filterTimer = LogService.TimerBegin("");
            objectFilterResultSet = null;
            try
            {
                // Only Language level is accepted. Every other level throws before any search
                // runs.
                if (RequestedLevel == ISHLevel.Language)
                {
                    objectFilterResultSet = FilterResultSetGenerator.Get(cardTypes, version, branchNumber, language, resolution, statusType, filterFieldValues);
                }
                else
                {
                    throw new SystemFailureException("Requested level should be 'language'.");
                }
            }
            finally
            {
                LogService.TimerEnd(
                    filterTimer,
                    objectFilterResultSet == null ? "" : $"FilterResultSet contains {objectFilterResultSet.Count} records"
                );
            }
        }

        /// <summary>
        /// Filters on computedstatus = given statustype.
        /// </summary>
        /// <param name="objectFilterResultSet">Resultset of object loaded data.</param>
        /// <param name="cardIds">cardIds for which you need to rebuild the cascing cardMaster XML data.</param>
        /// <param name="level">Computedstatus = given statustype.</param>
        /// <param name="cardTypes">Valid values - CardFolderCondition.Event, CardFolderCondition.Reference, CardFolderCondition.ResourcesFolder etc. And also different combinations with CardFolderCondition.Recursive and Self.</param>
        /// <param name="version">should be passed null when we are not interested in specific branches.</param>
        /// <param name="branchNumber">should be passed null when we are not interested in specific branches.</param>
        /// <param name="language">should be passed null when we are not interested in specific languages.</param>
        /// <param name="resolution">should be passed null when we are not interested in specific resolution IDs.</param>
        /// <param name="statusType">Valid values - Grouping =1, ApprovalOrStale = 2 and Stale= 4.</param>
        /// <param name="filterFieldValue"></param>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueLongList cardIds, Configuration.ISHLevel level, CardTypes cardTypes,
            StringFilterFieldValue version, StringFilterFieldValue branchNumber, LOVFilterFieldValue language, LOVFilterFieldValue resolution, NumberFilterFieldValue statusType,
            FilterFieldValue filterFieldValue)
        {
            objectFilterResultSet = null;
            TimerToken filterTimer = LogService.TimerBegin("");
            try
            {
                // The card id search follows the same level rules as the logical id search above.
                // Keep the two in step.
                FilterFieldValueQueryClause filterFieldValueQueryClause = null;
                if (filterFieldValue != null)
                {
                    FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(null);
                    filterFieldValueQueryClause = filterFieldValueQueryGenerator.Generate(filterFieldValue, 1);
                }

                // cardTypes must be non-null, because it is formatted for the log before any
                // search runs.
                LogService.DebugVariables(new string[] { "requestedLevel", "cardIds", "level", "cardTypes", "version", "branchNumber", "language", "resolution", "statusType", "filterFieldValue" }, new object[] { RequestedLevel, cardIds, level, cardTypes.ToString(Identity.Authorization.Current.MultiValueSeparator), version, branchNumber, language, resolution, statusType, filterFieldValue });
                if (RequestedLevel == ISHLevel.Language)
                {
                    FilterFieldValueQueryClause statusQuery = null;
                    if (statusType != null)
                    {
                        FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(null);
                        statusQuery = filterFieldValueQueryGenerator.Generate(statusType, 2);
                    }
                    // Here the search starts from card ids, and level is passed through to Get.
                    objectFilterResultSet = FilterResultSetGenerator.Get(cardIds, level, cardTypes, version, branchNumber, language, resolution, statusQuery, filterFieldValueQueryClause);
                }
                else if (RequestedLevel == ISHLevel.Version)
                {
                    if (language != null || resolution != null)
                    {
                        throw new SystemFailureException("Filtering on the language level conflicts with requested level 'version'.");
                    }
                    objectFilterResultSet = FilterResultSetGenerator.Get(cardIds, level, cardTypes, version, branchNumber, filterFieldValueQueryClause);
                }
                else
                {
                    if (language != null || resolution != null)
                    {
                        throw new SystemFailureException("Filtering on the language level conflicts with requested level 'logical'.");
                    }
                    if (version != null)
                    {
                        throw new SystemFailureException($"Filtering on the version level conflicts with requested level '{RequestedLevel.ToString()}'.");
                    }
                    objectFilterResultSet = FilterResultSetGenerator.Get(cardIds, level, cardTypes, filterFieldValueQueryClause);
                }

                // These flags are set only after Get has returned successfully.
                FlagFilterApplied(version);
                FlagFilterApplied(branchNumber);
                FlagFilterApplied(language);
                FlagFilterApplied(resolution);
                FlagFilterApplied(statusType);
                FlagFilterApplied(filterFieldValue);
            }
            finally
            {
                LogService.TimerEnd(
                    filterTimer,
                    objectFilterResultSet == null ? "" : $"FilterResultSet contains {objectFilterResultSet.Count} records"
                );
            }
        }

        /// <summary>
        /// Filters on revisionstatus = given statustype.
        /// </summary>
        /// <param name="objectFilterResultSet">Resultset of object loaded data.</param>
        /// <param name="cardTypes">Valid values - CardFolderCondition.Event, CardFolderCondition.Reference, CardFolderCondition.ResourcesFolder etc. And also different combinations with CardFolderCondition.Recursive and Self.</param>
        /// <param name="version">should be passed null when we are not interested in specific branches.</param>
        /// <param name="branchNumber">should be passed null when we are not interested in specific branches.</param>
        /// <param name="filterFieldValues"></param>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber, FilterFieldValues filterFieldValues)
        {
            objectFilterResultSet = null;
            TimerToken filterTimer = LogService.TimerBegin("");
            try
            {
                // Only Version level is accepted. Every other level throws before any search runs.
                if (RequestedLevel == ISHLevel.Version)
                {
                    objectFilterResultSet = FilterResultSetGenerator.Get(cardTypes, version, branchNumber, filterFieldValues);
                }
                else
                {
                    throw new SystemFailureException("Filtering on the language level conflicts with requested level 'version'.");
                }
            }
            finally
            {
                LogService.TimerEnd(
                    filterTimer,
                    objectFilterResultSet == null ? "" : $"FilterResultSet contains {objectFilterResultSet.Count} records"
                );
            }
        }
        #endregion

        #region filtering document relations
        /// <summary>
        /// Selects revisional objects using an objectTree traversal. Based on a List of revisionIds and their parents.
        /// </summary>
        public void Filter(out RevisionObjectFilterResultSet filterResultSet, UniqueStringList revisionIds, Configuration.DocumentRelations documentRelations)
        {
            // The document relation searches do not check RequestedLevel.
            filterResultSet = null;
            TimerToken filterTimer = LogService.TimerBegin("");
            try
            {
                LogService.DebugVariables(new string[] { "requestedLevel", "revisionIds", "documentRelations" }, new object[] { RequestedLevel, revisionIds, documentRelations });
                // The relations are followed from the given revision ids.
                filterResultSet = FilterResultSetGenerator.Get(revisionIds, documentRelations);
            }
            finally
            {
                LogService.TimerEnd(
                    filterTimer,
                    filterResultSet == null ? "" : $"FilterResultSet contains {filterResultSet.Count} records"
                );
            }
        }

        /// <summary>
        /// Selects revisional objects using an informationType traversal. Based on a list of cardIds.
        /// </summary>
        /// <param name="filterResultSet">Resultset of object loaded data.</param>
        /// <param name="cardIds">cardIds for which you need to rebuild the cascing cardMaster XML data.</param>
        /// <param name="level">Version or Language.</param>
        /// <param name="documentRelations">Informaion modeling behavior for documents. Valid values DocumentRelations none, TopicIn.</param>
        public void Filter(out RevisionObjectFilterResultSet filterResultSet, UniqueLongList cardIds, ISHLevel level, Configuration.DocumentRelations documentRelations)
        {
            filterResultSet = null;
            TimerToken filterTimer = LogService.TimerBegin("");
            try
            {
                LogService.DebugVariables(new string[] { "requestedLevel", "cardIds", "level", "documentRelations" }, new object[] { RequestedLevel, cardIds, level, documentRelations });
                // The relations are followed from the given card ids at the given level.
                filterResultSet = FilterResultSetGenerator.Get(cardIds, level, documentRelations);
            }
            finally
            {
                LogService.TimerEnd(
                    filterTimer,
                    filterResultSet == null ? "" : $"FilterResultSet contains {filterResultSet.Count} records"
                );
            }
        }
        #endregion

        #region filtering on latestversion
        /// <summary>
        /// Selects objects using an objectTree traversal. Based on a list of logicalIds and the latestversion.
        /// </summary>
        public void FilterLatestVersion(out ObjectFilterResultSet objectFilterResultSet, string logicalId, CardTypes cardTypes, IshVersionNumber versionNumber)
        {
            // The single logical id is wrapped in a list so that the list overload does the work.
            FilterLatestVersion(out objectFilterResultSet, new UniqueStringList(logicalId), cardTypes, versionNumber);
        }

        /// <summary>
        /// Selects objects using an objectTree traversal. Based on a list of logicalIds and the latestversion.
        /// </summary>
        /// <param name="objectFilterResultSet">Resultset of object loaded data.</param>
        /// <param name="logicalIds"></param>
        /// <param name="cardTypes">Valid values - CardFolderCondition.Event, CardFolderCondition.Reference, CardFolderCondition.ResourcesFolder etc. And also different combinations with CardFolderCondition.Recursive and Self.</param>
        /// <param name="versionNumber">The version that needs to be loaded e.g. "2.3.0.0" or "LastVersion".</param>
        public void FilterLatestVersion(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList logicalIds, CardTypes cardTypes, IshVersionNumber versionNumber)
        {
            string sortVersion;
            var branchNumbers = new List<string>();
            // Branch "0" is searched on its own with an empty sort version. Any other branch is
            // searched across its ancestor branch numbers and limited by the version's sort
            // version.
            if (versionNumber.BranchNumber == "0")
            {
                branchNumbers.Add(versionNumber.BranchNumber);
                sortVersion = string.Empty;
            }
            else
            {
                // The list created above is replaced by the ancestor list from versionNumber
                // rather than filled.
                branchNumbers = versionNumber.AncestorBranchNumbers;
                sortVersion = versionNumber.SortVersion;
            }
            FilterLatestVersion(out objectFilterResultSet, logicalIds, cardTypes, versionNumber.VersionKeyword, branchNumbers, sortVersion);
        }

        /// <summary>
        /// Selects objects using an objectTree traversal. Based on a list of logicalIds and the latestversion.
        /// </summary>
        public void FilterLatestVersion(out ObjectFilterResultSet objectFilterResultSet, string logicalId, CardTypes cardTypes, VersionKeyword versionKeyword, string branchNumber)
        {
            var branchNumbers = new List<string> { branchNumber };
            // A branch given as a plain string is searched on its own with an empty sort version,
            // just like branch "0" in the IshVersionNumber overloads.
            FilterLatestVersion(out objectFilterResultSet, new UniqueStringList(logicalId), cardTypes, versionKeyword, branchNumbers, string.Empty);
        }

        /// <summary>
        /// Selects objects using an objectTree traversal. Based on a list of logicalIds and the latestversion and other filter field parameters.
        /// </summary>
        /// <param name="objectFilterResultSet"></param>
        /// <param name="logicalIds"></param>
        /// <param name="cardTypes"></param>
        /// <param name="versionNumber"></param>
        /// <param name="language"></param>
        /// <param name="resolution"></param>
        /// <param name="statusType"></param>
        public void FilterLatestVersion(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList logicalIds, CardTypes cardTypes, IshVersionNumber versionNumber,
            LOVFilterFieldValue language, LOVFilterFieldValue resolution, NumberFilterFieldValue statusType)
        {
            string sortVersion;
            var branchNumbers = new List<string>();
            // This uses the same branch rule as the overload without language filters. Keep the
            // two in step.
            if (versionNumber.BranchNumber == "0")
            {
                branchNumbers.Add(versionNumber.BranchNumber);
                sortVersion = string.Empty;
            }
            else
            {
                branchNumbers = versionNumber.AncestorBranchNumbers;
                sortVersion = versionNumber.SortVersion;
            }
            FilterLatestVersion(out objectFilterResultSet, logicalIds, cardTypes, versionNumber.VersionKeyword, branchNumbers, sortVersion, language, resolution, statusType);
        }

        /// <summary>
        /// Selects objects using an objectTree traversal. Based on a list of logicalIds and the latestversion.
        /// </summary>
        public void FilterLatestVersion(out ObjectFilterResultSet objectFilterResultSet, string logicalId, CardTypes cardTypes, VersionKeyword versionKeyword, string branchNumber,
            LOVFilterFieldValue language, LOVFilterFieldValue resolution, NumberFilterFieldValue statusType)
        {
            var branchNumbers = new List<string> { branchNumber };
            // This uses the same single-branch rule as the overload above, and passes the
            // language, resolution and status filters on.
            FilterLatestVersion(out objectFilterResultSet, new UniqueStringList(logicalId), cardTypes, versionKeyword, branchNumbers, string.Empty, language, resolution, statusType);
        }

        /// <summary>
        /// Selects objects using an objectTree traversal. Based on a list of logicalIds (cards) and metadata for effective date version retrieval.
        /// </summary>
        void FilterLatestVersion(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList logicalIds, CardTypes cardTypes, VersionKeyword versionKeyword,
            List<string> branchNumber, string sortVersion, LOVFilterFieldValue language, LOVFilterFieldValue resolution, NumberFilterFieldValue statusType)
        {
            // The out parameter is cleared before the try block because the finally block reads
            // it.
            objectFilterResultSet = null;
            TimerToken filterTimer = LogService.TimerBegin("");
            try
            {
                LogService.DebugVariables(new string[] { "requestedLevel", "logicalIds", "cardTypes", "versionKeyword", "branchNumber", "sortVersion", "language", "resolution", "statusType" }, new object[] { RequestedLevel, logicalIds, cardTypes.ToString(Identity.Authorization.Current.MultiValueSeparator), versionKeyword, branchNumber, sortVersion, language, resolution, statusType });
                if (RequestedLevel == ISHLevel.Language)
                {
                    FilterFieldValueQueryClause statusQuery = null;
                    if (statusType != null)
                    {
                        FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(null);
                        // Unlike the other status clauses, this one is generated without the
                        // number 2.
                        statusQuery = filterFieldValueQueryGenerator.Generate(statusType);
                    }
                    objectFilterResultSet = FilterResultSetGenerator.GetLatestVersion(logicalIds, cardTypes, versionKeyword, branchNumber, sortVersion, language, resolution, statusQuery);
                }
                else
                {
                    // Below Language level, language, resolution and status are all rejected.
                    // versionKeyword is accepted but not passed to the search.
                    if (language != null || resolution != null || statusType != null)
                    {
                        throw new SystemFailureException("Filtering on the language level conflicts with requested level 'version'.");
                    }
                    // At this level the search uses only the logical ids, card types, branch
                    // numbers and sort version.
                    objectFilterResultSet = FilterResultSetGenerator.GetLatestVersion(logicalIds, cardTypes, branchNumber, sortVersion);
                }

                // Only the language-level filters are flagged. The version is passed as a keyword,
                // branch numbers and a sort version, not as a filter field value.
                FlagFilterApplied(language);
                FlagFilterApplied(resolution);
                FlagFilterApplied(statusType);
            }
            finally
            {
                LogService.TimerEnd(
                    filterTimer,
                    objectFilterResultSet == null ? "" : $"FilterResultSet contains {objectFilterResultSet.Count} records"
                );
            }
        }
        #endregion

        #region filter by StringValue

        /// <summary>
        /// Filters on computedstatus = given statustype by stringfilterfields.
        /// </summary>
        /// <param name="objectFilterResultSet">Resultset of object loaded data.</param>
        /// <param name="unionFilterFieldValues">fieldValues that should be filtered.</param>
        /// <param name="cardTypes">Valid values - CardFolderCondition.Event, CardFolderCondition.Reference, CardFolderCondition.ResourcesFolder etc. And also different combinations with CardFolderCondition.Recursive and Self.</param>
        /// <param name="version">should be passed null when we are not interested in specific branches.</param>
        /// <param name="branchNumber">should be passed null when we are not interested in specific branches.</param>
        /// <param name="language">should be passed null when we are not interested in specific languages.</param>
        /// <param name="resolution">should be passed null when we are not interested in specific resolution IDs.</param>
        /// <param name="statusType">Valid values - Grouping =1, ApprovalOrStale = 2 and Stale= 4.</param>
        public void FilterUnion(out ObjectFilterResultSet objectFilterResultSet, FilterFieldValues unionFilterFieldValues, CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber, LOVFilterFieldValue language, LOVFilterFieldValue resolution, NumberFilterFieldValue statusType)
        {
            // The result stays null until the first per-value search returns, and this is what the
            // loop tests.
            objectFilterResultSet = null;
            TimerToken filterTimer = LogService.TimerBegin("");
            try
            {
                // The union filter values are logged as a whole before the per-value searches
                // begin.
                LogService.DebugVariables(new string[] { "requestedLevel", "unionFilterFieldValues", "cardTypes", "version", "branchNumber", "language", "resolution", }, new object[] { RequestedLevel, unionFilterFieldValues, cardTypes.ToString(Identity.Authorization.Current.MultiValueSeparator), version, branchNumber, language, resolution });
                // Each value goes through the single-value Filter overload, which wraps it into a
                // collection and calls the collection overload; that overload throws unless
                // RequestedLevel is Language, so a union is only possible at Language level. Each
                // pass also logs and times its own search, nested inside this method's timer. If
                // unionFilterFieldValues is empty, the loop never runs and objectFilterResultSet
                // comes back null.
                foreach (FilterFieldValue unionFilterFieldValue in unionFilterFieldValues)
                {
                    ObjectFilterResultSet filterResultSet;
                    Filter(out filterResultSet, cardTypes, version, branchNumber, language, resolution, statusType, unionFilterFieldValue);
                    // The first result set found becomes the one that is returned, and every later
                    // result is merged into it, so that first set is modified in place.
                    if (objectFilterResultSet == null)
                    {
                        objectFilterResultSet = filterResultSet;
                        // Duplicates are removed from the first set as well, because a single
                        // search can already return the same record more than once.
                        objectFilterResultSet.RemoveDuplicates();
                    }
                    else
                    {
                        // An empty result adds nothing, so the merge and the second pass of
                        // duplicate removal are skipped for it.
                        if (filterResultSet.Count > 0)
                        {
                            objectFilterResultSet.Merge(filterResultSet);
                            objectFilterResultSet.RemoveDuplicates();
                        }
                    }
                }
            }
            finally
            {
                LogService.TimerEnd(
                    filterTimer,
                    objectFilterResultSet == null ? "" : $"FilterResultSet contains {objectFilterResultSet.Count} records"
                );
            }
        }

        #endregion

    }
}
