/*
 * Builds filtered result sets of objects, revisions and card relations at one requested level by
 * turning card types, id lists and filter field values into query clauses and running them through
 * a data object. Most public overloads follow one path: map the level and card types to query
 * types, generate a base clause per query type, combine extra field-value clauses into it, run it
 * against the ids, and merge the rows into one result set. Runs over id lists copy the ids into a
 * local list and call the data object until that list is empty. Overloads that take a
 * FilterFieldValues collection mark each value they apply and stop adding clauses once the counted
 * clause text reaches a length cap. Result sets that may include content object rows have
 * duplicates removed at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector.FilterFieldValueQuery;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using CardTypeSetup = Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Generator {
    /// <summary>
    /// Holds no per-call state beyond its four fields, all set once in the constructor; every
    /// result set it returns is created for the requested level given there, even when a query
    /// matches ids at another level.
    /// </summary>
    internal class FilterResultSetGenerator  {
        /// <summary>
        /// Runs the finished queries and hands back rows to merge; built once from the project
        /// configuration.
        /// </summary>
        readonly FilterResultSetGeneratorData _filterResultSetGeneratorData;
        /// <summary>
        /// Produces the base clause for each query type, plus the revision-object and
        /// latest-version queries.
        /// </summary>
        readonly FilterResultSetQueryGenerator _filterResultSetQueryGenerator;
        /// <summary>
        /// Level every returned result set is created for, and the level that
        /// ConvertToFilterResultSetQueryType maps to query types.
        /// </summary>
        readonly ISHLevel _requestedLevel;
        /// <summary>
        /// Source of the query generator, the data object, and the database commands used only to
        /// measure clause length.
        /// </summary>
        readonly IProjectConfiguration _projectConfiguration;

        public FilterResultSetGenerator(IProjectConfiguration projectConfiguration, ISHLevel requestedLevel) {
            _projectConfiguration = projectConfiguration;
            _requestedLevel = requestedLevel;
            // Both helpers are built from the same configuration, so the generator and the data
            // object work against one project.
            _filterResultSetQueryGenerator = new FilterResultSetQueryGenerator(_projectConfiguration);
            _filterResultSetGeneratorData = FilterResultSetGeneratorData.Create(_projectConfiguration);
        }

        /// <summary>
        /// Selects rows whose logical id is in logicalIds for each query type the requested level
        /// maps to; at the language level with no card types this is two queries, one for content
        /// objects and one for publication outputs, whose rows land in one set.
        /// </summary>
        public ObjectFilterResultSet Get(UniqueStringList logicalIds, CardTypeSetup.CardTypes cardTypes) {
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);

            // An empty id list returns an empty set at once; no query is generated or run.
            if (logicalIds.Count == 0) 
                return filterResultSet;

            bool hasContentObject;
            // hasContentObject is set by the conversion and decides below whether duplicates are
            // removed.
            UniqueList<FilterResultSetQueryType> queryTypes = ConvertToFilterResultSetQueryType(_requestedLevel, cardTypes, out hasContentObject);
            foreach (FilterResultSetQueryType queryType in queryTypes) {
                FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(queryType, cardTypes);
                // filterResultSet is passed by ref but stays the same object, so each query type's
                // rows are added to the rows of the ones before.
                Execute(ref filterResultSet, logicalIds, filterQuery);
            }

            NormalizeFilterResultSet(ref filterResultSet, hasContentObject);
            return filterResultSet;
        }

        /// <summary>
        /// Same as the overload above, but every base clause is narrowed by filterFieldValueQuery;
        /// a null clause leaves the base clause as it is.
        /// </summary>
        public ObjectFilterResultSet Get(UniqueStringList logicalIds, CardTypeSetup.CardTypes cardTypes, FilterFieldValueQueryClause filterFieldValueQuery) {
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);

            if (logicalIds.Count == 0)
                return filterResultSet;

            bool hasContentObject;
            UniqueList<FilterResultSetQueryType> queryTypes = ConvertToFilterResultSetQueryType(_requestedLevel, cardTypes, out hasContentObject);
            foreach (FilterResultSetQueryType queryType in queryTypes) {
                FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(queryType, cardTypes);
                // The same field-value clause is combined into each query type's clause, with its
                // column taken from the clause's own level and the current clause's table alias.
                AppendFilterFieldValue(ref filterQuery, filterFieldValueQuery);
                Execute(ref filterResultSet, logicalIds, filterQuery);
            }
            
            NormalizeFilterResultSet(ref filterResultSet, hasContentObject);
            return filterResultSet;
        }

        /// <summary>
        /// Runs one version query narrowed by version and branch number whatever the requested
        /// level, so card types are not converted into query types here.
        /// </summary>
        public ObjectFilterResultSet Get(UniqueStringList logicalIds, CardTypeSetup.CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber, FilterFieldValueQueryClause filterFieldValueQuery) {
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);

            if (logicalIds.Count == 0)
                return filterResultSet;

            FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(FilterResultSetQueryType.version, cardTypes, version, branchNumber);
            AppendFilterFieldValue(ref filterQuery, filterFieldValueQuery);
            Execute(ref filterResultSet, logicalIds, filterQuery);

            // Passing false skips duplicate removal, since only a version query ran.
            NormalizeFilterResultSet(ref filterResultSet, false);
            return filterResultSet;
        }

        /// <summary>
        /// Runs one content object query narrowed by version, branch, language and resolution, then
        /// by a status clause and a general field-value clause; duplicates are always removed
        /// afterward.
        /// </summary>
        public ObjectFilterResultSet Get(UniqueStringList logicalIds, CardTypeSetup.CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber, LOVFilterFieldValue language, LOVFilterFieldValue resolution, FilterFieldValueQueryClause statusTypeQuery, FilterFieldValueQueryClause filterFieldValueQuery) {
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);

            if (logicalIds.Count == 0)
                return filterResultSet;

            FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(FilterResultSetQueryType.contentobject, cardTypes, version, branchNumber, language, resolution);
            // The status clause is combined before the general clause; either may be null and is
            // then skipped.
            AppendFilterFieldValue(ref filterQuery, statusTypeQuery);
            AppendFilterFieldValue(ref filterQuery, filterFieldValueQuery);
            Execute(ref filterResultSet, logicalIds, filterQuery);

            NormalizeFilterResultSet(ref filterResultSet, true);
            return filterResultSet;
        }

        /// <summary>
        /// Publication output counterpart: takes no card types and narrows by version, branch,
        /// output format and language combination before the status and field-value clauses.
        /// </summary>
        public ObjectFilterResultSet Get(UniqueStringList logicalIds, StringFilterFieldValue version, StringFilterFieldValue branchNumber, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination, FilterFieldValueQueryClause statusTypeQuery, FilterFieldValueQueryClause filterFieldValueQuery) {
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);

            if (logicalIds.Count == 0)
                return filterResultSet;

            FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(FilterResultSetQueryType.publicationoutput, version, branchNumber, outputFormat, languageCombination);
            AppendFilterFieldValue(ref filterQuery, statusTypeQuery);
            AppendFilterFieldValue(ref filterQuery, filterFieldValueQuery);
            Execute(ref filterResultSet, logicalIds, filterQuery);

            NormalizeFilterResultSet(ref filterResultSet, false);
            return filterResultSet;
        }

        /// <summary>
        /// Card-id variant: level names which card id column the ids are matched on (logical,
        /// version or language), while the query types still follow the requested level. For
        /// example, version ids with a language-level generator select the language rows whose
        /// version card id is among those ids.
        /// </summary>
        public ObjectFilterResultSet Get(UniqueLongList cardIds, ISHLevel level, CardTypeSetup.CardTypes cardTypes) {
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);

            // Uses <= 0 where the logical-id overloads use == 0; both stop on an empty list
            // without querying.
            if (cardIds.Count <= 0)
                return filterResultSet;

            bool hasContentObjects;
            UniqueList<FilterResultSetQueryType> queryTypes = ConvertToFilterResultSetQueryType(_requestedLevel, cardTypes, out hasContentObjects);
            foreach (FilterResultSetQueryType queryType in queryTypes) {
                FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(queryType, cardTypes);
                Execute(ref filterResultSet, cardIds, level, filterQuery);
            }
            NormalizeFilterResultSet(ref filterResultSet, hasContentObjects);
            return filterResultSet;
        }

        /// <summary>
        /// Adds the same field-value clause to each query type's clause before running it against
        /// the card ids.
        /// </summary>
        public ObjectFilterResultSet Get(UniqueLongList cardIds, ISHLevel level, CardTypeSetup.CardTypes cardTypes, FilterFieldValueQueryClause filterFieldValueQuery) {
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);

            if (cardIds.Count <= 0)
                return filterResultSet;

            bool hasContentObjects;
            UniqueList<FilterResultSetQueryType> queryTypes = ConvertToFilterResultSetQueryType(_requestedLevel, cardTypes, out hasContentObjects);
            foreach (FilterResultSetQueryType queryType in queryTypes) {
                FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(queryType, cardTypes);
                AppendFilterFieldValue(ref filterQuery, filterFieldValueQuery);
                Execute(ref filterResultSet, cardIds, level, filterQuery);
            }
            NormalizeFilterResultSet(ref filterResultSet, hasContentObjects);
            return filterResultSet;
        }

        /// <summary>
        /// Single version query against card ids matched at level, narrowed by version, branch and
        /// the field-value clause.
        /// </summary>
        public ObjectFilterResultSet Get(UniqueLongList cardIds, ISHLevel level, CardTypeSetup.CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber, FilterFieldValueQueryClause filterFieldValueQuery) {
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);

            if (cardIds.Count <= 0)
                return filterResultSet;

            FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(FilterResultSetQueryType.version, cardTypes, version, branchNumber);
            AppendFilterFieldValue(ref filterQuery, filterFieldValueQuery);
            Execute(ref filterResultSet, cardIds, level, filterQuery);

            NormalizeFilterResultSet(ref filterResultSet, false);
            return filterResultSet;
        }

        /// <summary>
        /// Content object query against card ids; the content object GetLatestVersion calls this
        /// with version and branch null and the version ids of the latest versions.
        /// </summary>
        public ObjectFilterResultSet Get(UniqueLongList cardIds, ISHLevel level, CardTypeSetup.CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber, LOVFilterFieldValue language, LOVFilterFieldValue resolution, FilterFieldValueQueryClause statusTypeQuery, FilterFieldValueQueryClause filterFieldValueQuery) {
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);

            if (cardIds.Count <= 0)
                return filterResultSet;

            FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(FilterResultSetQueryType.contentobject, cardTypes, version, branchNumber, language, resolution);
            AppendFilterFieldValue(ref filterQuery, statusTypeQuery);
            AppendFilterFieldValue(ref filterQuery, filterFieldValueQuery);
            Execute(ref filterResultSet, cardIds, level, filterQuery);

            NormalizeFilterResultSet(ref filterResultSet, true);
            return filterResultSet;
        }

        /// <summary>
        /// Publication output query against card ids; the publication output GetLatestVersion calls
        /// it with version and branch null.
        /// </summary>
        public ObjectFilterResultSet Get(UniqueLongList cardIds, ISHLevel level, StringFilterFieldValue version, StringFilterFieldValue branchNumber, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination, FilterFieldValueQueryClause statusTypeQuery, FilterFieldValueQueryClause filterFieldValueQuery) {
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);

            if (cardIds.Count <= 0)
                return filterResultSet;

            FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(FilterResultSetQueryType.publicationoutput, version, branchNumber, outputFormat, languageCombination);
            AppendFilterFieldValue(ref filterQuery, statusTypeQuery);
            AppendFilterFieldValue(ref filterQuery, filterFieldValueQuery);
            Execute(ref filterResultSet, cardIds, level, filterQuery);

            NormalizeFilterResultSet(ref filterResultSet, false);
            return filterResultSet;
        }

        /// <summary>
        /// Without ids, each query is run once with no id list, so the result is every row the card
        /// types and level allow.
        /// </summary>
        public ObjectFilterResultSet Get(CardTypeSetup.CardTypes cardTypes) {
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);

            bool hasContentObjects;
            UniqueList<FilterResultSetQueryType> queryTypes = ConvertToFilterResultSetQueryType(_requestedLevel, cardTypes, out hasContentObjects);
            foreach (FilterResultSetQueryType queryType in queryTypes) {
                FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(queryType, cardTypes);
                // The data object's single-argument Execute takes no id list, so there is no
                // consuming loop here.
                filterResultSet.Add(_filterResultSetGeneratorData.Execute(filterQuery));
            }

            NormalizeFilterResultSet(ref filterResultSet, hasContentObjects);
            return filterResultSet;
        }

        /// <summary>
        /// Unbounded variant narrowed by one field-value clause on every query type.
        /// </summary>
        public ObjectFilterResultSet Get(CardTypeSetup.CardTypes cardTypes, FilterFieldValueQueryClause filterFieldValueQuery) {
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);

            bool hasContentObjects;
            UniqueList<FilterResultSetQueryType> queryTypes = ConvertToFilterResultSetQueryType(_requestedLevel, cardTypes, out hasContentObjects);
            foreach (FilterResultSetQueryType queryType in queryTypes) {
                FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(queryType, cardTypes);
                AppendFilterFieldValue(ref filterQuery, filterFieldValueQuery);
                filterResultSet.Add(_filterResultSetGeneratorData.Execute(filterQuery));
            }

            NormalizeFilterResultSet(ref filterResultSet, hasContentObjects);
            return filterResultSet;
        }

        /// <summary>
        /// Unbounded version query narrowed only by version and branch; duplicates are kept.
        /// </summary>
        public ObjectFilterResultSet Get(CardTypeSetup.CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber) {
            FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(FilterResultSetQueryType.version, cardTypes, version, branchNumber);
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);
            filterResultSet.Add(_filterResultSetGeneratorData.Execute(filterQuery));

            NormalizeFilterResultSet(ref filterResultSet, false);
            return filterResultSet;
        }

        /// <summary>
        /// Builds one content object query from the given values and from as many of
        /// filterFieldValues as fit under the length cap, then runs it without an id list. Each
        /// value placed into the query gets FilterApplied set, so the caller can tell which values
        /// were not applied.
        /// </summary>
        public ObjectFilterResultSet Get(CardTypeSetup.CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber, LOVFilterFieldValue language, LOVFilterFieldValue resolution, FilterFieldValue statusType, FilterFieldValues filterFieldValues) {
            // Marking these first means that if the same objects also appear in filterFieldValues,
            // the loop below skips them rather than adding a second clause.
            if (version != null)
                version.FilterApplied = true;

            if (branchNumber != null)
                branchNumber.FilterApplied = true;

            if (language != null)
                language.FilterApplied = true;

            if (resolution != null)
                resolution.FilterApplied = true;

            FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(FilterResultSetQueryType.contentobject, cardTypes, version, branchNumber, language, resolution);
            FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(null);
            // This command is used only to measure clause text through GetQueryLength.
            DatabaseCommand databaseCommand = _projectConfiguration.DatabaseConfiguration.GenerateDatabaseCommand();
            int queryLength = 0;
            // Each field-value clause gets a position from this counter, numbered from 1 in the
            // order the clauses are generated.
            int queryPosition = 0;
            // The status clause is appended whenever present, before any length check, and its
            // length starts the running total.
            if (statusType != null) {
                queryPosition++;
                statusType.FilterApplied = true;
                FilterFieldValueQueryClause filterFieldValueQuery = filterFieldValueQueryGenerator.Generate(statusType, queryPosition);
                AppendFilterFieldValue(ref filterQuery, filterFieldValueQuery);
                // Assignment is enough because nothing has been counted yet.
                queryLength = GetQueryLength(databaseCommand, filterFieldValueQuery);

            }
            foreach (FilterFieldValue filterFieldValue in filterFieldValues) {
                // Values already marked applied, including those marked above, take no position
                // and add nothing to the length.
                if (!filterFieldValue.FilterApplied) {
                    queryPosition++;
                    FilterFieldValueQueryClause filterFieldValueQuery = filterFieldValueQueryGenerator.Generate(filterFieldValue, queryPosition);
                    // The total counts only the field-value clauses, never the base clause from
                    // the generator.
                    queryLength += GetQueryLength(databaseCommand, filterFieldValueQuery);
                    // If the querylength exceeds the max filter length, do no add new clauses to the filter.
                    if (queryLength >= Constants.MaximumFilterQueryLength)
                        break;
                    // Reached only while the total stays under the cap; a total equal to the cap
                    // also breaks. For example, if the cap were 1000, with a status clause of 300
                    // and two values of 400 each, the first value brings the total to 700 and is
                    // appended, the second brings it to 1100, the loop breaks, and that value and
                    // any after it keep FilterApplied false.
                    AppendFilterFieldValue(ref filterQuery, filterFieldValueQuery);
                    filterFieldValue.FilterApplied = true;
                }
            }

            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);
            filterResultSet.Add(_filterResultSetGeneratorData.Execute(filterQuery));

            // Content object rows, so duplicates are removed.
            NormalizeFilterResultSet(ref filterResultSet, true);
            return filterResultSet;
        }

        /// <summary>
        /// Publication output form of the overload above: same marking, length cap and order of
        /// status then field values, but without card types, and duplicates are kept.
        /// </summary>
        public ObjectFilterResultSet Get(StringFilterFieldValue version, StringFilterFieldValue branchNumber, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination, FilterFieldValue statusType, FilterFieldValues filterFieldValues) {
            if (version != null)
                version.FilterApplied = true;

            if (branchNumber != null)
                branchNumber.FilterApplied = true;

            if (outputFormat != null)
                outputFormat.FilterApplied = true;

            if (languageCombination != null)
                languageCombination.FilterApplied = true;

            // The four values marked above are the ones this base clause is built from.
            FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(FilterResultSetQueryType.publicationoutput, version, branchNumber, outputFormat, languageCombination);
            FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(null);
            DatabaseCommand databaseCommand = _projectConfiguration.DatabaseConfiguration.GenerateDatabaseCommand();
            int queryLength = 0;
            int queryPosition = 0;
            if (statusType != null) {
                queryPosition++;
                statusType.FilterApplied = true;
                FilterFieldValueQueryClause filterFieldValueQuery = filterFieldValueQueryGenerator.Generate(statusType, queryPosition);
                AppendFilterFieldValue(ref filterQuery, filterFieldValueQuery);
                // Assignment again, since the status clause is the first length counted.
                queryLength = GetQueryLength(databaseCommand, filterFieldValueQuery);
            }
            foreach (FilterFieldValue filterFieldValue in filterFieldValues) {
                if (!filterFieldValue.FilterApplied) {
                    queryPosition++;
                    FilterFieldValueQueryClause filterFieldValueQuery = filterFieldValueQueryGenerator.Generate(filterFieldValue, queryPosition);
                    queryLength += GetQueryLength(databaseCommand, filterFieldValueQuery);
                    // If the querylength exceeds the max filter length, do no add new clauses to the filter.
                    if (queryLength >= Constants.MaximumFilterQueryLength)
                        break;
                    AppendFilterFieldValue(ref filterQuery, filterFieldValueQuery);
                    filterFieldValue.FilterApplied = true;
                }
            }

            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);
            filterResultSet.Add(_filterResultSetGeneratorData.Execute(filterQuery));

            NormalizeFilterResultSet(ref filterResultSet, false);
            return filterResultSet;
        }

        /// <summary>
        /// Collects revision objects for revisionIds under the given document relation; the result
        /// is not deduplicated.
        /// </summary>
        public RevisionObjectFilterResultSet Get(UniqueStringList revisionIds, DocumentRelations documentRelation) {
            RevisionObjectFilterResultSet filterResultSet = new RevisionObjectFilterResultSet(_requestedLevel);

            if (revisionIds.Count > 0) {
                // The query is generated only when there are ids; an empty list returns the empty
                // set.
                FilterRevisionObjectQuery filterRevisionObjectQuery = _filterResultSetQueryGenerator.GenerateRevisionObject(documentRelation);
                // The ids are copied so the caller's list is left whole while this copy is
                // consumed.
                List<string> filterValueIds = new List<string>(revisionIds);
                // The loop ends only once the data object's Execute has taken every id out of the
                // list, so each call must remove the ids it used.
                while (filterValueIds.Count > 0) {
                    filterResultSet.Add(_filterResultSetGeneratorData.Execute(filterRevisionObjectQuery, filterValueIds));
                }
            }
            return filterResultSet;
        }

        /// <summary>
        /// Card-id variant: the relation query names the column that matches level, and the ids are
        /// matched against it.
        /// </summary>
        public RevisionObjectFilterResultSet Get(UniqueLongList cardIds, ISHLevel level, DocumentRelations documentRelation) {
            RevisionObjectFilterResultSet filterResultSet = new RevisionObjectFilterResultSet(_requestedLevel);

            if (cardIds.Count > 0) {
                FilterRevisionObjectQuery filterRevisionObjectQuery = _filterResultSetQueryGenerator.GenerateRevisionObject(documentRelation);
                string filterColumnName = filterRevisionObjectQuery.GetFilterColumnName(level);
                List<long> filterValueIds = new List<long>(cardIds);
                while (filterValueIds.Count > 0) {
                    // Same consuming loop as above, over a copy of the card ids.
                    filterResultSet.Add(_filterResultSetGeneratorData.Execute(filterRevisionObjectQuery, filterColumnName, filterValueIds));
                }
            }
            return filterResultSet;
        }

        /// <summary>
        /// Finds publication outputs tied to the cards listed in a baseline field value, optionally
        /// narrowed by language and status type. A null baseline throws
        /// RequiredParameterNotFoundException before any query is built.
        /// </summary>
        public ObjectFilterResultSet GetPublicationOutputs(CardFilterFieldValue baseline, LOVFilterFieldValue language, NumberFilterFieldValue statusType) {
            if (baseline == null) {
                throw new RequiredParameterNotFoundException("baseline", "");
            }
            FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(FilterResultSetQueryType.publicationoutput);
            FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(null);
            // A language or status value already marked applied is left out, and each one used
            // here is marked so later filtering skips it; their positions are fixed at 1 and 2
            // even when only one is added.
            if (language != null && !language.FilterApplied) {
                AppendFilterFieldValue(ref filterQuery, filterFieldValueQueryGenerator.Generate(language, 1));
                language.FilterApplied = true;
            }
            if (statusType != null && !statusType.FilterApplied) {
                AppendFilterFieldValue(ref filterQuery, filterFieldValueQueryGenerator.Generate(statusType, 2));
                statusType.FilterApplied = true;
            }

            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);
            // Rows are matched on the version card id column under the base clause's alias,
            // together with the baseline's field id.
            string versionCardIdColumnName = GetFilterColumnName(ISHLevel.Version, filterQuery.TableAlias);
            long baselineFieldId = baseline.FieldDefinition.Id;
            // Copied from the baseline so its FilterValueIds are not consumed by the loop below.
            List<long> filterValueIds = new List<long>(baseline.FilterValueIds);
            while (filterValueIds.Count > 0) {
                filterResultSet.Add(_filterResultSetGeneratorData.Execute(filterQuery, versionCardIdColumnName, baselineFieldId, filterValueIds));
            }

            NormalizeFilterResultSet(ref filterResultSet, false);
            return filterResultSet;
        }

        /// <summary>
        /// Unbounded version query narrowed by version, branch and as many unapplied
        /// filterFieldValues as fit under the length cap; with no status clause, positions start at
        /// 1 with the first unapplied value and the total starts at zero.
        /// </summary>
        public ObjectFilterResultSet Get(CardTypeSetup.CardTypes cardTypes, StringFilterFieldValue version, StringFilterFieldValue branchNumber, FilterFieldValues filterFieldValues) {
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);

            if (version != null)
                version.FilterApplied = true;

            if (branchNumber != null)
                branchNumber.FilterApplied = true;

            FilterQueryClause filterQuery = _filterResultSetQueryGenerator.Generate(FilterResultSetQueryType.version, cardTypes, version, branchNumber);
            DatabaseCommand databaseCommand = _projectConfiguration.DatabaseConfiguration.GenerateDatabaseCommand();
            FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(null);
            int queryLength = 0;
            int queryPosition = 0;

            foreach (FilterFieldValue filterFieldValue in filterFieldValues) {
                if (!filterFieldValue.FilterApplied) {
                    queryPosition++;
                    FilterFieldValueQueryClause filterFieldValueQuery = filterFieldValueQueryGenerator.Generate(filterFieldValue, queryPosition);
                    queryLength += GetQueryLength(databaseCommand, filterFieldValueQuery);
                    // If the querylength exceeds the max filter length, do no add new clauses to the filter.
                    if (queryLength >= Constants.MaximumFilterQueryLength)
                        break;
                    AppendFilterFieldValue(ref filterQuery, filterFieldValueQuery);
                    filterFieldValue.FilterApplied = true;
                }
            }

            // Runs with no id list, so the clauses alone decide which rows come back.
            filterResultSet.Add(_filterResultSetGeneratorData.Execute(filterQuery));
            NormalizeFilterResultSet(ref filterResultSet, false);
            return filterResultSet;
        }

        /// <summary>
        /// Runs the data object's GetParents for the field's id and its listed card ids. The field
        /// value's level must equal the requested level, otherwise InvalidParameterException is
        /// thrown naming both levels.
        /// </summary>
        public CardRelationFilterResultSet GetParents(CardFilterFieldValue filterFieldValue) {
            if (filterFieldValue.IshLevel != _requestedLevel) {
                throw new InvalidParameterException("ISHLevel", filterFieldValue.IshLevel.ToString(), "The level conflicts with the requested level '" + this._requestedLevel.ToString() + "'");
            }

            CardRelationFilterResultSet filterResultSet = new CardRelationFilterResultSet(_requestedLevel);
            long fieldId = filterFieldValue.FieldDefinition.Id;
            // Copied so the field value's own FilterValueIds are not consumed.
            List<long> filterValueIds = new List<long>(filterFieldValue.FilterValueIds);
            // Consuming loop: it ends once the data object has emptied the copied list.
            while (filterValueIds.Count > 0) {
                filterResultSet.Add(_filterResultSetGeneratorData.GetParents(fieldId, filterValueIds));
            }

            return filterResultSet;
        }

        /// <summary>
        /// Unlike the other overloads, clauses are collected in a list and handed whole to a
        /// FilterLevelQuery for the given query type, instead of being combined one by one into a
        /// generated base clause. The same length cap and FilterApplied marking apply, and
        /// duplicates are kept.
        /// </summary>
        public ObjectFilterResultSet GetList(FilterResultSetQueryType queryType, CardTypeSetup.CardTypes cardTypes, FilterFieldValues filterFieldValues) {
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);

            List<FilterFieldValueQueryClause> filterQueryClauses = new List<FilterFieldValueQueryClause>();

            int queryPosition = 0;
            DatabaseCommand databaseCommand = _projectConfiguration.DatabaseConfiguration.GenerateDatabaseCommand();
            FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(null);

            int queryLength = 0;

            foreach (FilterFieldValue filterFieldValue in filterFieldValues) {
                if (!filterFieldValue.FilterApplied) {
                    queryPosition++;
                    FilterFieldValueQueryClause filterFieldValueQuery = filterFieldValueQueryGenerator.Generate(filterFieldValue, queryPosition);
                    queryLength += GetQueryLength(databaseCommand, filterFieldValueQuery);
                    // If the querylength exceeds the max filter length, do no add new clauses to the filter.
                    if (queryLength >= Constants.MaximumFilterQueryLength)
                        break;
                    filterQueryClauses.Add(filterFieldValueQuery);
                    filterFieldValue.FilterApplied = true;
                }
            }


            // Only the clauses that fit under the cap are in filterQueryClauses; an empty list
            // still produces a query for the query type and card types.
            FilterLevelQuery filterQuery = new FilterLevelQuery(_projectConfiguration, queryType, cardTypes, filterQueryClauses);
            filterResultSet.Add(_filterResultSetGeneratorData.Execute(filterQuery));

            NormalizeFilterResultSet(ref filterResultSet, false);
            return filterResultSet;
        }

        /// <summary>
        /// Finds the latest version of each logical id for the card types and branch numbers,
        /// ordered by sortVersion. At the version level those rows are returned as they are; at
        /// other levels their version card ids feed the card-id Get, which maps the requested level
        /// to query types again. For example, at the language level it returns the language rows of
        /// the latest versions.
        /// </summary>
        public ObjectFilterResultSet GetLatestVersion(UniqueStringList logicalIds, CardTypeSetup.CardTypes cardTypes, List<string> branchNumber, String sortVersion) {
            if (logicalIds.Count == 0) {
                return new ObjectFilterResultSet(_requestedLevel);
            }

            FilterLatestVersionQuery latestVersionQuery = _filterResultSetQueryGenerator.GenerateLatestVersion(cardTypes, branchNumber, sortVersion);
            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);
            Execute(ref filterResultSet, logicalIds, latestVersionQuery);

            if (_requestedLevel == ISHLevel.Version) {
                return filterResultSet;
            }
            else {
                // When no latest versions are found the empty set is returned without a second
                // query.
                if (filterResultSet.Count > 0) {
                    UniqueLongList versionIds = filterResultSet.GetCardIds(ISHLevel.Version);
                    return Get(versionIds, ISHLevel.Version, cardTypes);
                }
                else {
                    return filterResultSet;
                }
            }
        }

        /// <summary>
        /// Latest version for content objects. With LatestAfterFilter, language, resolution and
        /// status narrow the rows the latest version is picked from; with any other keyword the
        /// latest is picked without them. In both cases the picked version ids are then queried
        /// again with language, resolution and status, and that call removes duplicates.
        /// </summary>
        public ObjectFilterResultSet GetLatestVersion(UniqueStringList logicalIds, CardTypeSetup.CardTypes cardTypes, VersionKeyword versionKeyword, List<string> branchNumber, String sortVersion, LOVFilterFieldValue language, LOVFilterFieldValue resolution, FilterFieldValueQueryClause statusTypeQuery) {
            if (logicalIds.Count == 0) {
                return new ObjectFilterResultSet(_requestedLevel);
            }

            FilterLatestVersionQuery latestVersionQuery;
            if (versionKeyword == VersionKeyword.LatestAfterFilter) {
                latestVersionQuery = _filterResultSetQueryGenerator.GenerateLatestVersion(cardTypes, branchNumber, sortVersion, language, resolution);
                if (statusTypeQuery != null) {
                    // The status clause is combined into the latest-version clause using that
                    // clause's own table alias, since there is no base clause here.
                    FilterLatestVersionQueryClause lngLevelClause = latestVersionQuery.LatestVersionQuery;
                    String lngLevelTableAlias = lngLevelClause.LngLevelTableAlias;
                    lngLevelClause.Combine(statusTypeQuery, GetFilterColumnName(statusTypeQuery.FilterFieldValue.IshLevel, lngLevelTableAlias), statusTypeQuery.CardIdColumnWhereIn);
                }
            }
            else {
                // Nulls keep language and resolution out of the latest-version choice, and
                // statusTypeQuery is not combined here.
                latestVersionQuery = _filterResultSetQueryGenerator.GenerateLatestVersion(cardTypes, branchNumber, sortVersion, null, null);
            }

            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);
            Execute(ref filterResultSet, logicalIds, latestVersionQuery);
            if (filterResultSet.Count > 0) {
                UniqueLongList versionIds = filterResultSet.GetCardIds(ISHLevel.Version);
                // Version and branch are null because the version card ids already select the
                // versions; the ids are matched on the version card id column.
                return Get(versionIds, ISHLevel.Version, cardTypes, null, null, language, resolution, statusTypeQuery, null);
            }
            else {
                return filterResultSet;
            }
        }

        /// <summary>
        /// Publication output counterpart with the same choice between narrowing before and after
        /// picking the latest version, using output format and language combination instead of
        /// language and resolution.
        /// </summary>
        public ObjectFilterResultSet GetLatestVersion(UniqueStringList logicalIds, VersionKeyword versionKeyword, List<string> branchNumber, string sortVersion, CardFilterFieldValue outputFormat, StringFilterFieldValue languageCombination, FilterFieldValueQueryClause statusTypeQuery) {
            if (logicalIds.Count == 0) {
                return new ObjectFilterResultSet(_requestedLevel);
            }

            FilterLatestVersionQuery latestVersionQuery;
            if (versionKeyword == VersionKeyword.LatestAfterFilter) {
                latestVersionQuery = _filterResultSetQueryGenerator.GenerateLatestVersion(branchNumber, sortVersion, outputFormat, languageCombination);
                if (statusTypeQuery != null) {
                    FilterLatestVersionQueryClause outputVersionClause = latestVersionQuery.LatestVersionQuery;
                    String outputVersionTableAlias = outputVersionClause.LngLevelTableAlias;
                    // The status clause joins on the column for its own level under the alias read
                    // from the latest-version clause.
                    outputVersionClause.Combine(statusTypeQuery, GetFilterColumnName(statusTypeQuery.FilterFieldValue.IshLevel, outputVersionTableAlias), statusTypeQuery.CardIdColumnWhereIn);
                }
            }
            else {
                // Nulls keep output format and language combination out of the latest-version
                // choice; they still narrow the follow-up query.
                latestVersionQuery = _filterResultSetQueryGenerator.GenerateLatestVersion(branchNumber, sortVersion, null, null);
            }

            ObjectFilterResultSet filterResultSet = new ObjectFilterResultSet(_requestedLevel);
            Execute(ref filterResultSet, logicalIds, latestVersionQuery);
            if (filterResultSet.Count > 0) {
                UniqueLongList versionIds = filterResultSet.GetCardIds(ISHLevel.Version);
                // The follow-up query keeps duplicates, as every publication output query in this
                // class does.
                return Get(versionIds, ISHLevel.Version, null, null, outputFormat, languageCombination, statusTypeQuery, null);
            }
            else {
                return filterResultSet;
            }
        }

        /// <summary>
        /// Matches logical ids against the column the latest-version query names for them,
        /// consuming a copy of the ids.
        /// </summary>
        void Execute(ref ObjectFilterResultSet filterResultSet, UniqueStringList logicalIds, FilterLatestVersionQuery latestVersionQuery) {
            string filterColumnName = latestVersionQuery.FilterColumnNameLogicalId;
            List<string> filterValueIds = new List<string>(logicalIds);
            while (filterValueIds.Count > 0) {
                filterResultSet.Add(_filterResultSetGeneratorData.Execute(latestVersionQuery, filterColumnName, filterValueIds));
            }
        }

        /// <summary>
        /// Matches logical ids on the LOGICALID column of the clause's alias; for an alias T this
        /// gives T.LOGICALID.
        /// </summary>
        void Execute(ref ObjectFilterResultSet filterResultSet, UniqueStringList logicalIds, FilterQueryClause filterQuery) {
            string filterColumnName = filterQuery.TableAlias + ".LOGICALID";
            List<string> filterValueIds = new List<string>(logicalIds);
            while (filterValueIds.Count > 0) {
                filterResultSet.Add(_filterResultSetGeneratorData.Execute(filterQuery, filterColumnName, filterValueIds));
            }
        }

        /// <summary>
        /// Matches card ids on the column GetFilterColumnName picks for ishLevel under the clause's
        /// alias, consuming a copy of the ids.
        /// </summary>
        void Execute(ref ObjectFilterResultSet filterResultSet, UniqueLongList cardIds, ISHLevel ishLevel, FilterQueryClause filterQuery) {
            string filterColumnName = GetFilterColumnName(ishLevel, filterQuery.TableAlias);
            List<long> filterValueIds = new List<long>(cardIds);
            while (filterValueIds.Count > 0) {
                filterResultSet.Add(_filterResultSetGeneratorData.Execute(filterQuery, filterColumnName, filterValueIds));
            }
        }


        /// <summary>
        /// A null clause is skipped, which lets callers pass optional status or field-value clauses
        /// straight through. The join column comes from the field value's own level, so a
        /// version-level field on a language query joins on the version card id column.
        /// </summary>
        void AppendFilterFieldValue(ref FilterQueryClause filterQueryClause, FilterFieldValueQueryClause filterFieldValueQuery) {
            if (filterFieldValueQuery != null)
                filterQueryClause.Combine(filterFieldValueQuery, GetFilterColumnName(filterFieldValueQuery.FilterFieldValue.IshLevel, filterQueryClause.TableAlias), filterFieldValueQuery.CardIdColumnWhereIn);
        }

        /// <summary>
        /// This maps the requested level to one or more query types. Only the language level can
        /// produce two queries: one for content objects and one for publication outputs.
        /// contentObjects is true whenever a content object query is included, and this tells the
        /// caller that duplicate rows must be removed. For example, a null or empty cardTypes gives
        /// both queries with contentObjects set to true, and a single CTPUBLICATIONOUTPUT card type gives only
        /// the publication output query with contentObjects false.
        /// </summary>
        UniqueList<FilterResultSetQueryType> ConvertToFilterResultSetQueryType(ISHLevel requestedLevel, CardTypeSetup.CardTypes cardTypes, out bool contentObjects) {
            // Starts false so every path that adds no content object query leaves it false.
            contentObjects = false;
            UniqueList<FilterResultSetQueryType> resultQueryTypes = new UniqueList<FilterResultSetQueryType>();
            // Levels other than Language each produce exactly one query type.
            switch (requestedLevel) {
                case ISHLevel.None:
                    resultQueryTypes.Add(FilterResultSetQueryType.none);
                    break;
                case ISHLevel.Logical:
                    resultQueryTypes.Add(FilterResultSetQueryType.logical);
                    break;
                case ISHLevel.Version:
                    resultQueryTypes.Add(FilterResultSetQueryType.version);
                    break;
                case ISHLevel.Language:
                        if (cardTypes == null) {
                        contentObjects = true;
                        resultQueryTypes.Add(FilterResultSetQueryType.contentobject);
                        resultQueryTypes.Add(FilterResultSetQueryType.publicationoutput);
                    }
                    else {
                        if (cardTypes.Count == 0) {
                            contentObjects = true;
                            resultQueryTypes.Add(FilterResultSetQueryType.contentobject);
                            resultQueryTypes.Add(FilterResultSetQueryType.publicationoutput);
                        }
                        else if (cardTypes.Count == 1) {
                            if (cardTypes.ContainsKey(CardTypeElement.CTPUBLICATIONOUTPUT))
                                resultQueryTypes.Add(FilterResultSetQueryType.publicationoutput);
                            else {
                                contentObjects = true;
                                resultQueryTypes.Add(FilterResultSetQueryType.contentobject);
                            }
                        }
                        else {
                            // Two or more card types always include the content object query;
                            // publication output is added only when that type is among them.
                            contentObjects = true;
                            resultQueryTypes.Add(FilterResultSetQueryType.contentobject);
                            if (cardTypes.ContainsKey(CardTypeElement.CTPUBLICATIONOUTPUT))
                                resultQueryTypes.Add(FilterResultSetQueryType.publicationoutput);
                        }
                    }
                    break;
                default:
                    // Any level outside the four cases throws.
                    throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Unknown requested RalreRa level");
            }
            return resultQueryTypes;
        }

        /// <summary>
        /// Builds alias.column for the card id column of a level; for example Version with alias V
        /// gives V.VERSION_CARD_ID. None uses the logical column like Logical, and any other level
        /// throws NotImplementedException.
        /// </summary>
        string GetFilterColumnName(ISHLevel level, string tableAlias) {
            StringBuilder filterColumnName = new StringBuilder();
            filterColumnName.Append(tableAlias + ".");
            switch (level) {
                case ISHLevel.Logical:
                    filterColumnName.Append("LOGICAL_CARD_ID");
                    break;
                case ISHLevel.Version:
                    filterColumnName.Append("VERSION_CARD_ID");
                    break;
                case ISHLevel.Language:
                    filterColumnName.Append("LNG_CARD_ID");
                    break;
                case ISHLevel.None:
                    filterColumnName.Append("LOGICAL_CARD_ID");
                    break;
                default:
                    throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Unknown ISHLevel");
            }
            return filterColumnName.ToString();
        }

        /// <summary>
        /// Removes duplicates only when content object rows may be in the set; other sets are left
        /// unchanged.
        /// </summary>
        void NormalizeFilterResultSet(ref ObjectFilterResultSet resultSet, bool contentObjects) {
            if (contentObjects)
                resultSet.RemoveDuplicates();
        }

        /// <summary>
        /// Measures the text ReplaceParametersInCommandText returns for the clause's query and
        /// parameters, so the cap is compared against that text rather than the Query string alone.
        /// </summary>
        static int GetQueryLength(DatabaseCommand databaseCommand, DatabaseQuery databaseQuery) {
            return databaseCommand.ReplaceParametersInCommandText(databaseQuery.Query, databaseQuery.GetDatabaseParameters()).Length;
        }

    }
}
