/*
 * Builds filter result sets of publication output objects at the level the service was created
 * with, and hands each result back through an out parameter. The short overloads either add the
 * publication output card types from the current project configuration or fill missing filters
 * with null, then forward to a few full methods. Each full method logs its inputs and times the
 * call. It then checks which filters the requested level allows, builds query clauses for the
 * status type and extra field values, and passes everything to FilterResultSetGenerator. Once a
 * result set is obtained, each optional filter argument is passed to FlagFilterApplied. The
 * FilterLatestVersion overloads first turn a version number into a branch list and a sort version.
 */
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
    /// A selector tied to one ISHLevel, given at construction and read back as RequestedLevel. That
    /// level decides which branch each Filter method takes and which filters a call may carry
    /// without throwing.
    /// </summary>
    public class PublicationOutputSelectorService : SelectorService
    {
        /// <summary>
        /// This is read again from ProjectConfiguration.Current on every access, so each call sees
        /// the configuration of that moment. Several methods below repeat the same lookup inline
        /// instead of using this property.
        /// </summary>
        private static CardTypes CardTypes => ProjectConfiguration.Current.GetCardTypes(CardTypeElement.CTPUBLICATIONOUTPUT);

        /// <summary>
        /// The level goes to the base class, which exposes it as RequestedLevel for the level
        /// checks in the methods below.
        /// </summary>
        public PublicationOutputSelectorService(ISHLevel requestedLevel)
            : base(requestedLevel) { }

        /// <summary>
        /// Returns all publication output objects, with no further filter, through the inherited
        /// card type filter.
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet)
        {
            FilterByCardTypes(out objectFilterResultSet, CardTypes);
        }

        public void Filter(out ObjectFilterResultSet objectFilterResultSet, string id)
        {
            // The single id is wrapped in a one-element UniqueStringList, so the list overload
            // does the work.
            Filter(out objectFilterResultSet, new UniqueStringList(id));
        }

        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList ids)
        {
            // The ids go to the inherited id filter together with the publication output card
            // types.
            FilterByIds(out objectFilterResultSet, ids, CardTypes);
        }

        /// <summary>
        /// The publication objects of the logical ids, restricted to the given version.
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList logicalIds, StringFilterFieldValue version)
        {
            // This resolves to the eight-argument logicalIds overload below. The nulls leave
            // branch, output format, language combination, status type and field value unset, so
            // no clauses are built for them.
            Filter(out objectFilterResultSet, logicalIds, version, null, null, null, null, null);
        }

        /// <summary>
        /// The publication objects of the logical ids, restricted to the given version and branch.
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList logicalIds, StringFilterFieldValue version, StringFilterFieldValue branchNumber)
        {
            // Same target as above, now with the branch number set as well.
            Filter(out objectFilterResultSet, logicalIds, version, branchNumber, null, null, null, null);
        }

        /// <summary>
        /// As above, also restricted to the output format and language combination.
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList logicalIds, StringFilterFieldValue version, StringFilterFieldValue branchNumber, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination)
        {
            // Only the status type and the extra field value stay null here.
            Filter(out objectFilterResultSet, logicalIds, version, branchNumber, outputFormat, languageCombination, null, null);
        }

        public void Filter(out ObjectFilterResultSet objectFilterResultSet, long cardId, ISHLevel level)
        {
            // The single card id is wrapped in a one-element UniqueLongList for the list overload.
            Filter(out objectFilterResultSet, new UniqueLongList(cardId), level);
        }

        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueLongList cardIds, ISHLevel level)
        {
            // The card ids and their level go to the inherited card id filter, limited to
            // publication output card types.
            FilterByCardIds(out objectFilterResultSet, cardIds, level, CardTypes);
        }

        public void Filter(out ObjectFilterResultSet objectFilterResultSet, StringFilterFieldValue version, StringFilterFieldValue branchNumber, FilterFieldValues filterFieldValues)
        {
            // Forwards to the card-types overload further down, which throws unless the service
            // was built for the Version level.
            Filter(out objectFilterResultSet, CardTypes, version, branchNumber, filterFieldValues);
        }

        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueLongList cardIds, ISHLevel level, FilterFieldValue filterFieldValue)
        {
            // Same as the card id overload above, with one extra field value passed through to the
            // inherited filter.
            FilterByCardIds(out objectFilterResultSet, cardIds, level, CardTypes, filterFieldValue);
        }

        public void Filter(out ObjectFilterResultSet objectFilterResultSet, FilterFieldValues filterFieldValues)
        {
            // Filters all publication output card types by a collection of field values.
            FilterByCardTypes(out objectFilterResultSet, CardTypes, filterFieldValues);
        }

        /// <summary> Compulsory parameter=requestedLevel; Complementary filters,=branchNumber, outputFormat, languageCombination, statusType, version </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, StringFilterFieldValue version, StringFilterFieldValue branchNumber, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination, NumberFilterFieldValue statusType, FilterFieldValues filterFieldValues)
        {
            // The out parameter is cleared first because it must be assigned before any exit. If
            // the generator throws, the finally block then sees null.
            objectFilterResultSet = null;
            // The timer token opened here is closed in finally, so the elapsed time is logged even
            // when the level check throws.
            TimerToken localTimerToken = LogService.TimerBegin();
            try
            {
                // The names and values are matched by position, so any new argument needs an entry
                // in both arrays.
                LogService.DebugVariables(
                  new string[] { "requestedLevel", "version", "branchNumber", "outputFormat", "languageCombination", "statusType", "filterFieldValue" },
                  new object[] { RequestedLevel, version, branchNumber, outputFormat, languageCombination, statusType, filterFieldValues });

                // Only the Language level is supported here. Unlike the overloads below,
                // statusType goes to the generator as a raw value, not as a query clause.
                if (RequestedLevel == ISHLevel.Language)
                {
                    objectFilterResultSet = FilterResultSetGenerator.Get(version, branchNumber, outputFormat, languageCombination, statusType, filterFieldValues);
                }
                else
                {
                    throw new SystemFailureException("Requested level should be 'language'.");
                }
            }
            finally
            {
                // Logs the count: for example, 12 records give "FilterResultSet contains 12
                // records". After an exception the result is still null, so an empty message is
                // logged.
                LogService.TimerEnd(localTimerToken, objectFilterResultSet == null ? string.Empty : $"FilterResultSet contains {objectFilterResultSet.Count} records");
            }
        }

        /// <summary> Compulsory parameter=requestedLevel and logicalIds. Complementary filters,=branchNumber, outputFormat, languageCombination, statusType, version </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList logicalIds, StringFilterFieldValue version, StringFilterFieldValue branchNumber, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination, NumberFilterFieldValue statusType, FilterFieldValue filterFieldValue)
        {
            objectFilterResultSet = null;
            TimerToken localTimerToken = LogService.TimerBegin();
            try
            {
                // The field value clause is built before the level checks, so Generate runs even
                // for calls that a later check rejects. It is generated with 1 as the second
                // argument; the status clause below uses 2.
                FilterFieldValueQuery.FilterFieldValueQueryClause filterFieldValueQueryClauseFilterFieldValue = null;
                if (filterFieldValue != null)
                {
                    FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(Configuration);
                    filterFieldValueQueryClauseFilterFieldValue = filterFieldValueQueryGenerator.Generate(filterFieldValue, 1);
                }

                LogService.DebugVariables(
                  new string[] { "requestedLevel", "logicalIds", "version", "branchNumber", "outputFormat", "languageCombination", "statusType", "filterFieldValue" },
                  new object[] { RequestedLevel, logicalIds, version, branchNumber, outputFormat, languageCombination, statusType, filterFieldValue });

                // Language level: every filter is applied, and the status type becomes a clause of
                // its own.
                if (RequestedLevel == ISHLevel.Language)
                {
                    FilterFieldValueQuery.FilterFieldValueQueryClause filterFieldValueQueryClauseStatusType = null;
                    if (statusType != null)
                    {
                        FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(Configuration);
                        filterFieldValueQueryClauseStatusType = filterFieldValueQueryGenerator.Generate(statusType, 2);
                    }

                    objectFilterResultSet = FilterResultSetGenerator.Get(logicalIds, version, branchNumber, outputFormat, languageCombination, filterFieldValueQueryClauseStatusType, filterFieldValueQueryClauseFilterFieldValue);
                }
                else if (RequestedLevel == ISHLevel.Version)
                {
                    // Version level: output format and language combination are refused, while
                    // version, branch and the field value clause still apply.
                    if (languageCombination != null || outputFormat != null)
                    {
                        throw new SystemFailureException("Filtering on the language level conflicts with requested level 'version'.");
                    }

                    // The card types are read straight from configuration, which is the same
                    // lookup the CardTypes property performs.
                    objectFilterResultSet = FilterResultSetGenerator.Get(logicalIds, ProjectConfiguration.Current.GetCardTypes(CardTypeElement.CTPUBLICATIONOUTPUT), version, branchNumber, filterFieldValueQueryClauseFilterFieldValue);
                }
                else
                {
                    // Any other level: both language filters and the version are refused, leaving
                    // logical ids, card types and the field value clause.
                    if (languageCombination != null || outputFormat != null)
                    {
                        throw new SystemFailureException("Filtering on the language level conflicts with requested level 'version'.");
                    }

                    if (version != null)
                    {
                        throw new SystemFailureException($"Filtering on the version level conflicts with requested level '{RequestedLevel.ToString()}'.");
                    }

                    objectFilterResultSet = FilterResultSetGenerator.Get(logicalIds, ProjectConfiguration.Current.GetCardTypes(CardTypeElement.CTPUBLICATIONOUTPUT), filterFieldValueQueryClauseFilterFieldValue);
                }

                // These calls are reached only when no exception was thrown. Each filter argument
                // is flagged whether or not it is null.
                FlagFilterApplied(version);
                FlagFilterApplied(branchNumber);
                FlagFilterApplied(languageCombination);
                FlagFilterApplied(outputFormat);
                FlagFilterApplied(statusType);
                FlagFilterApplied(filterFieldValue);
            }
            finally
            {
                // Same count message as in the other Filter methods; it is empty when no result
                // set was produced.
                LogService.TimerEnd(localTimerToken, objectFilterResultSet == null ? string.Empty : $"FilterResultSet contains {objectFilterResultSet.Count} records");
            }
        }

        /// <summary> Compulsory parameter=requestedLevel and cardIds; Complementary filters,=branchNumber, outputFormat, languageCombination, statusType, version </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueLongList cardIds, ISHLevel level, StringFilterFieldValue version, StringFilterFieldValue branchNumber, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination, NumberFilterFieldValue statusType, FilterFieldValue filterFieldValue)
        {
            objectFilterResultSet = null;
            TimerToken localTimerToken = LogService.TimerBegin();
            try
            {
                // As in the logicalIds overload, this clause is generated with 1 before any level
                // check can throw.
                FilterFieldValueQuery.FilterFieldValueQueryClause filterFieldValueQueryClauseFilterFieldValue = null;
                if (filterFieldValue != null)
                {
                    FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(Configuration);
                    filterFieldValueQueryClauseFilterFieldValue = filterFieldValueQueryGenerator.Generate(filterFieldValue, 1);
                }

                // The separate level argument is logged next to RequestedLevel, because the two
                // can differ.
                LogService.DebugVariables(
                  new string[] { "requestedLevel", "cardIds", "level", "version", "branchNumber", "outputFormat", "languageCombination", "statusType", "filterFieldValue" },
                  new object[] { RequestedLevel, cardIds, level, version, branchNumber, outputFormat, languageCombination, statusType, filterFieldValue });

                // Same three-way split on RequestedLevel as the logicalIds overload. Here the card
                // ids and their own level argument are passed to every generator call.
                if (RequestedLevel == ISHLevel.Language)
                {
                    FilterFieldValueQuery.FilterFieldValueQueryClause filterFieldValueQueryClauseStatusType = null;
                    if (statusType != null)
                    {
                        FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(Configuration);
                        filterFieldValueQueryClauseStatusType = filterFieldValueQueryGenerator.Generate(statusType, 2);
                    }

                    objectFilterResultSet = FilterResultSetGenerator.Get(cardIds, level, version, branchNumber, outputFormat, languageCombination, filterFieldValueQueryClauseStatusType, filterFieldValueQueryClauseFilterFieldValue);
                }
                else if (RequestedLevel == ISHLevel.Version)
                {
                    // The version branch refuses language-level filters but keeps version and
                    // branch.
                    if (languageCombination != null || outputFormat != null)
                    {
                        throw new SystemFailureException("Filtering on the language level conflicts with requested level 'version'.");
                    }

                    // This path passes no status type, either as a value or as a clause.
                    objectFilterResultSet = FilterResultSetGenerator.Get(cardIds,
                                                                         level,
                                                                         ProjectConfiguration.Current.GetCardTypes(CardTypeElement.CTPUBLICATIONOUTPUT),
                                                                         version,
                                                                         branchNumber,
                                                                         filterFieldValueQueryClauseFilterFieldValue);
                }
                else
                {
                    // Below the Version level, the language filters are refused first, and then
                    // the version.
                    if (languageCombination != null || outputFormat != null)
                    {
                        throw new SystemFailureException("Filtering on the language level conflicts with requested level 'logical'.");
                    }

                    if (version != null)
                    {
                        throw new SystemFailureException($"Filtering on the version level conflicts with requested level '{RequestedLevel.ToString()}'.");
                    }

                    // Only card ids, their level, the card types and the field value clause reach
                    // the generator.
                    objectFilterResultSet = FilterResultSetGenerator.Get(cardIds,
                                                                         level,
                                                                         ProjectConfiguration.Current.GetCardTypes(CardTypeElement.CTPUBLICATIONOUTPUT),
                                                                         filterFieldValueQueryClauseFilterFieldValue);
                }

                // Flagged only on success, as in the overload above.
                FlagFilterApplied(version);
                FlagFilterApplied(branchNumber);
                FlagFilterApplied(languageCombination);
                FlagFilterApplied(outputFormat);
                FlagFilterApplied(statusType);
                FlagFilterApplied(filterFieldValue);
            }
            finally
            {
                LogService.TimerEnd(localTimerToken, objectFilterResultSet == null ? string.Empty : $"FilterResultSet contains {objectFilterResultSet.Count} records");
            }
        }

        public void Filter(out ObjectFilterResultSet objectFilterResultSet, CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber, FilterFieldValues filterFieldValues)
        {
            objectFilterResultSet = null;
            TimerToken localTimerToken = LogService.TimerBegin();
            try
            {
                // Only the Version level is accepted. The card types come from the caller, so this
                // method can query card types other than publication outputs.
                if (RequestedLevel != ISHLevel.Version)
                {
                    throw new SystemFailureException("Requested level has to be 'version'.");
                }

                // The field value collection goes to the generator as is, with no clause built
                // here.
                objectFilterResultSet = FilterResultSetGenerator.Get(cardTypes, version, branchNumber, filterFieldValues);
            }
            finally
            {
                LogService.TimerEnd(localTimerToken, objectFilterResultSet == null ? string.Empty : $"FilterResultSet contains {objectFilterResultSet.Count} records.");
            }
        }

        /// <summary> Compulsory parameter = requestedLevel; Complementary filterss = language and statusFilter </summary>
        public void RetrieveByBaseline(out ObjectFilterResultSet objectFilterResultSet, CardFilterFieldValue baseline, LOVFilterFieldValue language, NumberFilterFieldValue statusType)
        {
            objectFilterResultSet = null;
            TimerToken localTimerToken = LogService.TimerBegin();
            try
            {
                LogService.DebugVariables(
                  new string[] { "requestedLevel", "baseline", "language", "statusType" },
                  new object[] { RequestedLevel, baseline, language, statusType });

                // The requested level picks the query type: Version maps to version and Language
                // maps to publicationoutput.
                FilterResultSetQueryType queryType;
                switch (RequestedLevel)
                {
                    case ISHLevel.Version:
                        queryType = FilterResultSetQueryType.version;
                        break;
                    case ISHLevel.Language:
                        queryType = FilterResultSetQueryType.publicationoutput;
                        break;
                    default:
                        // Any other level stops here before a query is built; the finally block
                        // still closes the timer.
                        throw new NotImplementedException("This method is only implemented for the levels 'version' and 'language'. ");
                }

                // Without a baseline, a list query is run over a field value collection assembled
                // from the optional filters.
                if (baseline == null)
                {
                    FilterFieldValues filterFieldValues = new FilterFieldValues();
                    if (language != null)
                    {
                        // The language is stored under key 1 and the status type under key 2. When
                        // both are null, an empty collection is passed on.
                        filterFieldValues.Add(1L, language);
                    }

                    if (statusType != null)
                    {
                        filterFieldValues.Add(2L, statusType);
                    }

                    // A new CardTypes holding just the one configured publication output card
                    // type, taken from GetCardType instead of the GetCardTypes list used
                    // elsewhere.
                    CardTypes enabledCardTypes = new CardTypes();
                    enabledCardTypes.Add(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTPUBLICATIONOUTPUT));

                    objectFilterResultSet = FilterResultSetGenerator.GetList(queryType, enabledCardTypes, filterFieldValues);
                }
                else
                {
                    // With a baseline, the raw language and status values go straight to the
                    // generator, and queryType is not used on this path.
                    objectFilterResultSet = FilterResultSetGenerator.GetPublicationOutputs(baseline, language, statusType);
                }

                // The baseline and both optional filters are flagged on either path.
                FlagFilterApplied(baseline);
                FlagFilterApplied(language);
                FlagFilterApplied(statusType);
            }
            finally
            {
                LogService.TimerEnd(localTimerToken, objectFilterResultSet == null ? string.Empty : $"FilterResultSet contains {objectFilterResultSet.Count} records");
            }
        }

        public void FilterLatestVersion(out ObjectFilterResultSet objectFilterResultSet, string logicalId, IshVersionNumber versionNumber)
        {
            // The single logical id is wrapped for the list overload.
            FilterLatestVersion(out objectFilterResultSet, new UniqueStringList(logicalId), versionNumber);
        }

        public void FilterLatestVersion(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList logicalIds, IshVersionNumber versionNumber)
        {
            string sortVersion;
            List<string> branchNumber = new List<string>();
            // Branch "0" searches that branch alone with an empty sort version; any other branch
            // uses the version number's ancestor branch list and its sort version. For example,
            // branch "0" yields the list ["0"] and sortVersion "".
            if (versionNumber.BranchNumber == "0")
            {
                branchNumber.Add(versionNumber.BranchNumber);
                sortVersion = string.Empty;
            }
            else
            {
                // The list created above is replaced here by the one from AncestorBranchNumbers,
                // not filled with it.
                branchNumber = versionNumber.AncestorBranchNumbers;
                sortVersion = versionNumber.SortVersion;
            }

            // Passes the derived branch list and sort version on, together with the publication
            // output card types and the version keyword.
            FilterLatestVersion(out objectFilterResultSet, logicalIds, CardTypes, versionNumber.VersionKeyword, branchNumber, sortVersion);
        }

        public void FilterLatestVersion(out ObjectFilterResultSet objectFilterResultSet, string logicalId, VersionKeyword versionKeyword, string branchNumber)
        {
            // The caller's branch number is used as is, with no ancestor lookup and an empty sort
            // version.
            List<string> branchNumbers = new List<string>() { branchNumber };
            FilterLatestVersion(out objectFilterResultSet, new UniqueStringList(logicalId), CardTypes, versionKeyword, branchNumbers, string.Empty);
        }

        /// <summary>
        /// Uses the same branch "0" rule as the overload above, but keeps the language-level
        /// filters. It does not pass card types, because the private overload picks them itself
        /// only below the language level.
        /// </summary>
        /// <summary>
        /// The latest version, restricted to the output format and language combination, with no
        /// status type filter.
        /// </summary>
        public void FilterLatestVersion(out ObjectFilterResultSet objectFilterResultSet, string logicalId, IshVersionNumber versionNumber, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination)
        {
            // Forwards with a null status type to the overload just below.
            FilterLatestVersion(out objectFilterResultSet, logicalId, versionNumber, outputFormat, languageCombination, null);
        }

        public void FilterLatestVersion(out ObjectFilterResultSet objectFilterResultSet, string logicalId, IshVersionNumber versionNumber, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination, NumberFilterFieldValue statusType)
        {
            string sortVersion;
            List<string> branchNumber = new List<string>();
            // Same branch "0" rule as the logicalIds overload above, applied to one logical id.
            if (versionNumber.BranchNumber == "0")
            {
                branchNumber.Add(versionNumber.BranchNumber);
                sortVersion = string.Empty;
            }
            else
            {
                branchNumber = versionNumber.AncestorBranchNumbers;
                sortVersion = versionNumber.SortVersion;
            }

            // The private overload below receives the derived branches and sort version along with
            // the language-level filters.
            FilterLatestVersion(out objectFilterResultSet, new UniqueStringList(logicalId), versionNumber.VersionKeyword, branchNumber, sortVersion, outputFormat, languageCombination, statusType);
        }

        /// <summary>
        /// The shared end point for the language-aware latest version lookups. The callers have
        /// already derived the branch list and sort version.
        /// </summary>
        private void FilterLatestVersion(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList logicalIds, VersionKeyword versionKeyword, List<string> branchNumber, string sortVersion, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination, NumberFilterFieldValue statusType)
        {
            objectFilterResultSet = null;
            TimerToken localTimerToken = LogService.TimerBegin();
            try
            {
                LogService.DebugVariables(
                  new string[] { "requestedLevel", "logicalIds", "versionKeyword", "branchNumber", "sortVersion", "outputFormat", "languageCombination", "statusFilter" },
                  new object[] { RequestedLevel, logicalIds, versionKeyword, branchNumber, sortVersion, outputFormat, languageCombination, statusType });

                // Language level: the version keyword, branches, sort version and language filters
                // all go to the generator.
                if (RequestedLevel == ISHLevel.Language)
                {
                    FilterFieldValueQuery.FilterFieldValueQueryClause filterFieldValueQueryClauseStatusType = null;
                    // A clause is built only when a status type is given; otherwise a null clause
                    // is passed.
                    if (statusType != null)
                    {
                        FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(Configuration);
                        filterFieldValueQueryClauseStatusType = filterFieldValueQueryGenerator.Generate(statusType);
                    }

                    objectFilterResultSet = FilterResultSetGenerator.GetLatestVersion(logicalIds, versionKeyword, branchNumber, sortVersion, outputFormat, languageCombination, filterFieldValueQueryClauseStatusType);
                }
                else
                {
                    // Below the Language level, output format, language combination and status
                    // type are all refused. This includes the status type, which the public Filter
                    // methods above do not reject.
                    if (languageCombination != null || outputFormat != null || statusType != null)
                    {
                        throw new SystemFailureException("Filtering on the language level conflicts with requested level 'version'.");
                    }

                    // Only the logical ids, card types, branch list and sort version reach the
                    // generator on this path.
                    objectFilterResultSet = FilterResultSetGenerator.GetLatestVersion(logicalIds, CardTypes, branchNumber, sortVersion);
                }

                // Only the three language-level filters are flagged here; the version data comes
                // from the callers and is not flagged.
                FlagFilterApplied(languageCombination);
                FlagFilterApplied(outputFormat);
                FlagFilterApplied(statusType);
            }
            finally
            {
                // Logs the same count message, which is empty if the call failed before producing
                // a result set.
                LogService.TimerEnd(localTimerToken, objectFilterResultSet == null ? string.Empty : $"FilterResultSet contains {objectFilterResultSet.Count} records");
            }
        }
    }
}
