/*
 * Runs the filter queries that narrow a selector result set to given logical ids, card ids or
 * revision ids, with one implementation for Oracle and one for SQL Server. Create picks the
 * implementation from the project configuration. Each id-driven method returns an empty DataSet
 * when the id list is empty. Otherwise it copies the prepared query, binds a single id as a named
 * parameter, or joins a list of ids through the list-table helpers, and fills a new DataSet. In
 * the single-id case the id is also removed from the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Generator
{
    #region FilterResultSetGeneratorData

    /// <summary>
    /// Base type callers program against. Every Execute overload and GetParents returns a freshly
    /// created DataSet, and the provider-specific SQL stays in the two subclasses below.
    /// </summary>
    internal abstract class FilterResultSetGeneratorData : Dalvovia.RalreRa.Core.Base.BaseCoreData
    {
        /// <summary>
        /// Restricts the inner latest-version subquery to the given logical ids, then wraps it into
        /// the outer select of filterLatestVersionQuery.
        /// </summary>
        public abstract DataSet Execute(FilterLatestVersionQuery filterLatestVersionQuery, string filterColumnName, List<string> logicalIds);

        public abstract DataSet Execute(FilterQueryClause filterQuery, string filterColumnName, List<string> logicalIds);

        public abstract DataSet Execute(FilterQueryClause filterQuery, string filterColumnName, List<long> cardIds);

        /// <summary>
        /// Joins one card_values row per fieldId and matches its value column, not
        /// filterColumnName, against the card ids.
        /// </summary>
        public abstract DataSet Execute(FilterQueryClause filterQuery, string filterColumnName, long fieldId, List<long> cardIds);

        /// <summary>
        /// Runs the stored query text unchanged, with no id restriction.
        /// </summary>
        public abstract DataSet Execute(FilterQueryClause filterQuery);

        public abstract DataSet Execute(FilterLevelQuery filterLevelQuery);

        /// <summary>
        /// The column matched against the revision ids comes from the query object itself, not from
        /// a caller-supplied name.
        /// </summary>
        public abstract DataSet Execute(FilterRevisionObjectQuery filterRevisionObjectQuery, List<string> revisionIds);

        public abstract DataSet Execute(FilterRevisionObjectQuery filterRevisionObjectQuery, string filterColumnName, List<long> cardIds);

        /// <summary>
        /// Returns the level-3 cards whose value for fieldId is one of cardIds, honouring the
        /// current user's rights when security checks are on.
        /// </summary>
        public abstract DataSet GetParents(long fieldId, List<long> cardIds);

        protected FilterResultSetGeneratorData(IProjectConfiguration projectConfiguration) : base(projectConfiguration)
        {
        }

        /// <summary>
        /// Factory: the Oracle subclass is returned only when IsOracleDatabase reports true for
        /// this configuration, and the SQL Server subclass in every other case.
        /// </summary>
        public static FilterResultSetGeneratorData Create(IProjectConfiguration projectConfiguration)
        {
            if (IsOracleDatabase(projectConfiguration))
            {
                return new FilterResultSetGeneratorDataOracle(projectConfiguration);
            }
            else
            {
                return new FilterResultSetGeneratorDataSqlServer(projectConfiguration);
            }
        }
    }
    #endregion

    #region FilterResultSetGeneratorDataOracle

    /// <summary>
    /// Oracle flavour: parameters are referenced in SQL as :Name and created without a prefix, and
    /// table names are used without a schema or table hints.
    /// </summary>
    internal class FilterResultSetGeneratorDataOracle : FilterResultSetGeneratorData
    {
        internal FilterResultSetGeneratorDataOracle(IProjectConfiguration projectConfiguration) : base(projectConfiguration)
        {
        }

        /// <summary>
        /// Unlike the other overloads, the id restriction goes into the inner latest-version
        /// clause, while the list values are bound on the outer query, because only the outer query
        /// is executed.
        /// </summary>
        public override DataSet Execute(FilterLatestVersionQuery filterLatestVersionQuery, string filterColumnName, List<string> logicalIds)
        {
            DataSet returnResult = new DataSet();
            // With zero ids no SQL is run at all, so the caller gets an empty DataSet with no
            // tables rather than a query result with zero rows.
            long logicalIdsCount = logicalIds.Count;
            if (logicalIdsCount <= 0)
            {
                return returnResult;
            }

            // All changes go to the copy from GenerateCopy, not to LatestVersionQuery itself, so
            // the same prepared query can be reused by the next call.
            FilterLatestVersionQueryClause versionsQueryClause = filterLatestVersionQuery.LatestVersionQuery.GenerateCopy();
            // One id is compared directly through a bound parameter; two or more go through the
            // list-table join instead.
            if (logicalIdsCount == 1)
            {
                // "and " is only needed when the copied clause already has a condition; an empty
                // Where gets just the comparison.
                if (versionsQueryClause.Where.Length > 0)
                {
                    versionsQueryClause.Where.Append("and ");
                }

                versionsQueryClause.Where.Append(filterColumnName + "=:LogicalId ");
                // Index 0 is the only element here, so after Remove the caller's list is empty
                // once this method returns.
                string logicalId = logicalIds[0];
                versionsQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("LogicalId", logicalId));
                logicalIds.Remove(logicalId); //We want to support a delta moving off the filter, if not yet supported by the client
            }
            else
            {
                // Only the join to the string list table is added to the inner clause here; its
                // values are bound further down on valueQuery.
                DatabaseCommand.AppendListToStringTable(versionsQueryClause, filterColumnName, "st");
            }

            // The outer query is rebuilt from the text and parameters of filterLatestVersionQuery,
            // with the restricted subquery added to its FROM.
            DatabaseQuery valueQuery = new DatabaseQuery();
            valueQuery.Select.Append(filterLatestVersionQuery.Select.ToString());
            valueQuery.From.Append(filterLatestVersionQuery.From.ToString());
            valueQuery.Where.Append(filterLatestVersionQuery.Where.ToString());
            valueQuery.From.DatabaseParameters.Append(filterLatestVersionQuery.From.DatabaseParameters);
            valueQuery.Where.DatabaseParameters.Append(filterLatestVersionQuery.Where.DatabaseParameters);
            // The comma separates any existing FROM entries from the derived table; with an empty
            // FROM the subquery becomes the only source.
            if (valueQuery.From.Length > 0)
            {
                valueQuery.From.Append(", ");
            }

            // The restricted inner query becomes a derived table named by TableAlias. For example,
            // inner text "select ... where x=:LogicalId" and alias "v" give "(select ... where
            // x=:LogicalId) v".
            valueQuery.From.Append("(" + versionsQueryClause.Query + ") " + filterLatestVersionQuery.TableAlias + " ");
            // The inner clause's FROM and WHERE parameters are moved onto the outer FROM, because
            // the inner clause itself is never executed.
            valueQuery.From.DatabaseParameters.Append(versionsQueryClause.From.DatabaseParameters);
            valueQuery.From.DatabaseParameters.Append(versionsQueryClause.Where.DatabaseParameters);
            // Tests the saved count, not logicalIds.Count, because the single-id branch has
            // already emptied the list.
            if (logicalIdsCount > 1)
            {
                DatabaseCommand.FillListParameters(valueQuery, logicalIds, out List<string> _);
            }

            DatabaseCommand.ExecuteQuery(valueQuery, returnResult, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// Same single-or-list restriction as above, but applied directly to a copy of filterQuery
        /// with no wrapping subquery.
        /// </summary>
        public override DataSet Execute(FilterQueryClause filterQuery, string filterColumnName, List<string> logicalIds)
        {
            DataSet returnResult = new DataSet();
            long logicalIdsCount = logicalIds.Count;
            if (logicalIdsCount <= 0)
            {
                return returnResult;
            }

            DatabaseQuery valueQueryClause = filterQuery.GenerateCopy();
            if (logicalIdsCount == 1)
            {
                if (valueQueryClause.Where.Length > 0)
                {
                    valueQueryClause.Where.Append("and ");
                }

                valueQueryClause.Where.Append(filterColumnName + "=:LogicalId ");
                string logicalId = logicalIds[0];
                valueQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("LogicalId", logicalId));
                logicalIds.Remove(logicalId); //We want to support a delta moving off the filter, if not yet supported by the client
            }
            else
            {
                // Here the join and the list values are attached to the same query, since this
                // copy is the one that runs.
                DatabaseCommand.AppendListToStringTable(valueQueryClause, filterColumnName, "st");
                DatabaseCommand.FillListParameters(valueQueryClause, logicalIds, out List<string> _);
            }

            DatabaseCommand.ExecuteQuery(valueQueryClause, returnResult, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// Card-id variant: the ids are longs, so a list goes through the number table ("nt")
        /// rather than the string table ("st").
        /// </summary>
        public override DataSet Execute(FilterQueryClause filterQuery, string filterColumnName, List<long> cardIds)
        {
            DataSet returnResult = new DataSet();
            long cardIdsCount = cardIds.Count;
            if (cardIdsCount <= 0)
            {
                return returnResult;
            }

            DatabaseQuery filterQueryClause = filterQuery.GenerateCopy();
            if (cardIdsCount == 1)
            {
                if (filterQueryClause.Where.Length > 0)
                {
                    filterQueryClause.Where.Append("and ");
                }

                filterQueryClause.Where.Append(filterColumnName + "=:CardId ");
                long cardId = cardIds[0];
                filterQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("CardId", cardId));
                cardIds.Remove(cardId); //We want to support a delta moving off the filter, if not yet supported by the client
            }
            else
            {
                // The number-table helper is paired with the long overload of FillListParameters,
                // which matches the element type of cardIds.
                DatabaseCommand.AppendListToNumberTable(filterQueryClause, filterColumnName, "nt");
                DatabaseCommand.FillListParameters(filterQueryClause, cardIds, out List<long> _);
            }

            DatabaseCommand.ExecuteQuery(filterQueryClause, returnResult, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// Precondition: the copied query must already have a WHERE condition, since "and " is
        /// prepended without the length check the other overloads make.
        /// </summary>
        public override DataSet Execute(FilterQueryClause filterQuery, string filterColumnName, long fieldId, List<long> cardIds)
        {
            DataSet returnResult = new DataSet();
            if (cardIds.Count <= 0)
            {
                return returnResult;
            }

            DatabaseQuery filterQueryClause = filterQuery.GenerateCopy();
            // The alias and parameter name carry the field id. For example, fieldId 42 gives alias
            // cv42 and parameter FieldId42, so joins for different fields in one statement do not
            // clash.
            string tableName = string.Format("cv{0}", fieldId);
            string parameterName = string.Format("FieldId{0}", fieldId);
            // Adds card_values as an extra comma-joined source; its link to the outer rows is the
            // card_id condition on the next line.
            filterQueryClause.From.Append(", card_values " + tableName + " ");
            filterQueryClause.Where.Append("and " + tableName + ".card_id = " + filterColumnName + " and " + tableName + ".field_id = :" + parameterName + " ");
            filterQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter(parameterName, fieldId));
            if (cardIds.Count == 1)
            {
                // The ids are matched against the joined value column, so rows are kept whose
                // field value points at one of the given cards.
                filterQueryClause.Where.Append("and " + tableName + ".value = :CardId ");
                long cardId = cardIds[0];
                filterQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("CardId", cardId));
                cardIds.Remove(cardId); //We want to support a delta moving off the filter, if not yet supported by the client
            }
            else
            {
                // The list join targets "cv<fieldId>.value" instead of filterColumnName, for the
                // same reason as the single-id branch.
                DatabaseCommand.AppendListToNumberTable(filterQueryClause, tableName + ".value", "nt");
                DatabaseCommand.FillListParameters(filterQueryClause, cardIds, out List<long> _);
            }

            DatabaseCommand.ExecuteQuery(filterQueryClause, returnResult, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// Runs filterQuery.Query as stored, binding only the parameters held on its Where part;
        /// nothing is copied or appended.
        /// </summary>
        public override DataSet Execute(FilterQueryClause filterQuery)
        {
            DataSet returnResult = new DataSet();
            DatabaseCommand.ExecuteQuery(filterQuery.Query, returnResult,
                filterQuery.Where.DatabaseParameters, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// Runs the level query text as is, with the parameter set held on the query object.
        /// </summary>
        public override DataSet Execute(FilterLevelQuery filterLevelQuery)
        {
            DataSet returnResult = new DataSet();
            DatabaseCommand.ExecuteQuery(filterLevelQuery.Query, returnResult, filterLevelQuery.DatabaseParameters, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// Builds its query from scratch instead of copying a prepared one.
        /// </summary>
        public override DataSet GetParents(long fieldId, List<long> cardIds)
        {
            DataSet returnResult = new DataSet();
            if (cardIds.Count <= 0)
            {
                return returnResult;
            }

            DatabaseQuery filterQuery = new DatabaseQuery();
            // The aliases CARDID, FILTEREDVALUE and ISHTYPE become the column names of the
            // returned table.
            filterQuery.Select.Append("c.card_id CARDID, cv.value FILTEREDVALUE, c.type_card_id ISHTYPE ");
            filterQuery.From.Append("card_values cv, card c ");
            // fieldId is a long and is written into the SQL text as a number; only the card ids
            // are bound as parameters in this Oracle version.
            filterQuery.Where.Append("cv.card_id = c.card_id and cv.field_id = " + fieldId + " and c.status = ' ' and c.is_level = 3 ");

            // The security part is added before the id restriction, and both the card_values and
            // card id columns are passed so rights can be checked on each.
            if (Core.Identity.Authorization.Current.CheckSecurity)
            {
                DatabaseCommand.AppendSecurityPart(filterQuery, new[] { "cv.card_id", "c.card_id" }, Core.Identity.Authorization.Current.UserRights);
            }

            // The join condition above guarantees a non-empty WHERE, so "and " can be prepended
            // without a length check.
            if (cardIds.Count == 1)
            {
                filterQuery.Where.Append("and cv.value = :CardId ");
                long cardId = cardIds[0];
                filterQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("CardId", cardId));
                cardIds.Remove(cardId); //We want to support a delta moving off the filter, if not yet supported by the client
            }
            else
            {
                // Several parent candidates are matched through the number table against cv.value.
                DatabaseCommand.AppendListToNumberTable(filterQuery, "cv.value", "nt");
                DatabaseCommand.FillListParameters(filterQuery, cardIds, out List<long> _);
            }

            DatabaseCommand.ExecuteQuery(filterQuery, returnResult, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// A single revision id is bound directly and matched against
        /// RevisionIdFilterColumnName.
        /// </summary>
        public override DataSet Execute(FilterRevisionObjectQuery filterRevisionObjectQuery, List<string> revisionIds)
        {
            DataSet returnResult = new DataSet();
            long revisionIdCount = revisionIds.Count;
            if (revisionIdCount <= 0)
            {
                return returnResult;
            }

            // Works on a copy of the revision query; the prepared query object only supplies its
            // text, parameters and RevisionIdFilterColumnName.
            DatabaseQuery filterQueryClause = filterRevisionObjectQuery.GenerateCopy();
            if (revisionIdCount == 1)
            {
                if (filterQueryClause.Where.Length > 0)
                {
                    filterQueryClause.Where.Append("and ");
                }

                filterQueryClause.Where.Append(filterRevisionObjectQuery.RevisionIdFilterColumnName + "=:RevisionId ");
                string revisionId = revisionIds[0];
                filterQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("RevisionId", revisionId));
                revisionIds.Remove(revisionId); //We want to support a delta moving off the filter, if not yet supported by the client
            }
            else
            {
                // A list of revision ids is joined through the string table on the same column
                // used for the single-id comparison.
                DatabaseCommand.AppendListToStringTable(filterQueryClause, filterRevisionObjectQuery.RevisionIdFilterColumnName, "st");
                DatabaseCommand.FillListParameters(filterQueryClause, revisionIds, out List<string> _);
            }

            DatabaseCommand.ExecuteQuery(filterQueryClause, returnResult, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// Card-id restriction on a revision-object query, using a caller-supplied column rather
        /// than RevisionIdFilterColumnName.
        /// </summary>
        public override DataSet Execute(FilterRevisionObjectQuery filterRevisionObjectQuery, string filterColumnName, List<long> cardIds)
        {
            DataSet returnResult = new DataSet();
            long cardIdsCount = cardIds.Count;
            if (cardIdsCount <= 0)
            {
                return returnResult;
            }

            // Same shape as the card-id overload for FilterQueryClause: bind one id directly, or
            // join the number table for several.
            DatabaseQuery filterQueryClause = filterRevisionObjectQuery.GenerateCopy();
            if (cardIdsCount == 1)
            {
                if (filterQueryClause.Where.Length > 0)
                {
                    filterQueryClause.Where.Append("and ");
                }

                filterQueryClause.Where.Append(filterColumnName + "=:CardId ");
                long cardId = cardIds[0];
                filterQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("CardId", cardId));
                cardIds.Remove(cardId); //We want to support a delta moving off the filter, if not yet supported by the client
            }
            else
            {
                DatabaseCommand.AppendListToNumberTable(filterQueryClause, filterColumnName, "nt");
                DatabaseCommand.FillListParameters(filterQueryClause, cardIds, out List<long> _);
            }

            DatabaseCommand.ExecuteQuery(filterQueryClause, returnResult, DatabaseCommentHelper.Generate());
            return returnResult;
        }
    }
    #endregion

    #region FilterResultSetGeneratorDataSqlServer

    /// <summary>
    /// SQL Server flavour: parameter names include the "@" prefix both in SQL and when created,
    /// table names are qualified with DatabaseCommand.SchemaName, and card_values and card reads
    /// carry a readcommitted table hint.
    /// </summary>
    internal class FilterResultSetGeneratorDataSqlServer : FilterResultSetGeneratorData
    {
        internal FilterResultSetGeneratorDataSqlServer(IProjectConfiguration projectConfiguration) : base(projectConfiguration)
        {
        }

        /// <summary>
        /// Mirrors the Oracle version, plus copying PrefixQuery from the inner clause to the
        /// executed outer query.
        /// </summary>
        public override DataSet Execute(FilterLatestVersionQuery filterLatestVersionQuery, string filterColumnName, List<string> logicalIds)
        {
            DataSet returnResult = new DataSet();
            long logicalIdsCount = logicalIds.Count;
            if (logicalIdsCount <= 0)
            {
                return returnResult;
            }

            // The inner latest-version clause is copied, so the restriction added below does not
            // touch filterLatestVersionQuery.LatestVersionQuery.
            FilterLatestVersionQueryClause versionsQueryClause = filterLatestVersionQuery.LatestVersionQuery.GenerateCopy();
            if (logicalIdsCount == 1)
            {
                if (versionsQueryClause.Where.Length > 0)
                {
                    versionsQueryClause.Where.Append("and ");
                }

                // The SQL text and the created parameter must use the same "@LogicalId" name for
                // the value to bind.
                versionsQueryClause.Where.Append(filterColumnName + "=@LogicalId ");
                string logicalId = logicalIds[0];
                versionsQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@LogicalId", logicalId));
                logicalIds.Remove(logicalId); //We want to support a delta moving off the filter, if not yet supported by the client
            }
            else
            {
                // Only the list-table join is added here; the list values are bound later on
                // valueQuery, which is the query that runs.
                DatabaseCommand.AppendListToStringTable(versionsQueryClause, filterColumnName, "st");
            }

            DatabaseQuery valueQuery = new DatabaseQuery();
            valueQuery.Select.Append(filterLatestVersionQuery.Select.ToString());
            valueQuery.From.Append(filterLatestVersionQuery.From.ToString());
            valueQuery.Where.Append(filterLatestVersionQuery.Where.ToString());
            valueQuery.From.DatabaseParameters.Append(filterLatestVersionQuery.From.DatabaseParameters);
            valueQuery.Where.DatabaseParameters.Append(filterLatestVersionQuery.Where.DatabaseParameters);
            if (valueQuery.From.Length > 0)
            {
                valueQuery.From.Append(", ");
            }

            valueQuery.From.Append("(" + versionsQueryClause.Query + ") " + filterLatestVersionQuery.TableAlias + " ");
            valueQuery.From.DatabaseParameters.Append(versionsQueryClause.From.DatabaseParameters);
            valueQuery.From.DatabaseParameters.Append(versionsQueryClause.Where.DatabaseParameters);
            // valueQuery is what gets executed, so any PrefixQuery the inner clause holds is moved
            // onto it; otherwise that text would never be sent.
            valueQuery.PrefixQuery = versionsQueryClause.PrefixQuery;
            if (logicalIdsCount > 1)
            {
                // Uses the count saved before the single-id branch emptied the list, so the list
                // values are only filled when two or more ids came in.
                DatabaseCommand.FillListParameters(valueQuery, logicalIds, out List<string> _);
            }

            DatabaseCommand.ExecuteQuery(valueQuery, returnResult, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// Same as the Oracle logical-id overload apart from the "@" parameter syntax.
        /// </summary>
        public override DataSet Execute(FilterQueryClause filterQuery, string filterColumnName, List<string> logicalIds)
        {
            DataSet returnResult = new DataSet();
            long logicalIdsCount = logicalIds.Count;
            if (logicalIdsCount <= 0)
            {
                return returnResult;
            }

            // Despite its name, this variable is a plain copy of filterQuery; no latest-version
            // subquery is involved in this overload.
            DatabaseQuery versionsQueryClause = filterQuery.GenerateCopy();
            if (logicalIdsCount == 1)
            {
                if (versionsQueryClause.Where.Length > 0)
                {
                    versionsQueryClause.Where.Append("and ");
                }

                versionsQueryClause.Where.Append(filterColumnName + "=@LogicalId ");
                string logicalId = logicalIds[0];
                versionsQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@LogicalId", logicalId));
                logicalIds.Remove(logicalId); //We want to support a delta moving off the filter, if not yet supported by the client
            }
            else
            {
                DatabaseCommand.AppendListToStringTable(versionsQueryClause, filterColumnName, "st");
                DatabaseCommand.FillListParameters(versionsQueryClause, logicalIds, out List<string> _);
            }

            DatabaseCommand.ExecuteQuery(versionsQueryClause, returnResult, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        public override DataSet Execute(FilterQueryClause filterQuery, string filterColumnName, List<long> cardIds)
        {
            DataSet returnResult = new DataSet();
            long cardIdsCount = cardIds.Count;
            if (cardIdsCount <= 0)
            {
                return returnResult;
            }

            DatabaseQuery filterQueryClause = filterQuery.GenerateCopy();
            if (cardIdsCount == 1)
            {
                if (filterQueryClause.Where.Length > 0)
                {
                    filterQueryClause.Where.Append("and ");
                }

                filterQueryClause.Where.Append(filterColumnName + "=@CardId ");
                long cardId = cardIds[0];
                filterQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@CardId", cardId));
                cardIds.Remove(cardId); //We want to support a delta moving off the filter, if not yet supported by the client
            }
            else
            {
                DatabaseCommand.AppendListToNumberTable(filterQueryClause, filterColumnName, "nt");
                DatabaseCommand.FillListParameters(filterQueryClause, cardIds, out List<long> _);
            }

            DatabaseCommand.ExecuteQuery(filterQueryClause, returnResult, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// Precondition: the copied query needs an existing WHERE condition, since "and " is
        /// prepended without a length check.
        /// </summary>
        public override DataSet Execute(FilterQueryClause filterQuery, string filterColumnName, long fieldId, List<long> cardIds)
        {
            DataSet returnResult = new DataSet();
            if (cardIds.Count <= 0)
            {
                return returnResult;
            }

            DatabaseQuery filterQueryClause = filterQuery.GenerateCopy();
            string tableName = string.Format("cv{0}", fieldId);
            // The "@" is part of the generated name. For example, fieldId 7 gives alias cv7 and
            // parameter @FieldId7, used unchanged in the SQL and in CreateParameter.
            string parameterName = string.Format("@FieldId{0}", fieldId);
            // The extra card_values source is schema-qualified and carries the readcommitted hint,
            // like the other SQL Server table reads in this class.
            filterQueryClause.From.Append(", " + this.DatabaseCommand.SchemaName + ".card_values " + tableName + " with (readcommitted) ");
            filterQueryClause.Where.Append("and " + tableName + ".card_id = " + filterColumnName + " and " + tableName + ".field_id = " + parameterName + " ");
            filterQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter(parameterName, fieldId));
            if (cardIds.Count == 1)
            {
                // The card ids are compared with the joined field value, not with
                // filterColumnName, which only links the join.
                filterQueryClause.Where.Append("and " + tableName + ".value = @CardId ");
                long cardId = cardIds[0];
                filterQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@CardId", cardId));
                cardIds.Remove(cardId); //We want to support a delta moving off the filter, if not yet supported by the client
            }
            else
            {
                // For a list, the number table is joined on "cv<fieldId>.value" to match the
                // single-id comparison.
                DatabaseCommand.AppendListToNumberTable(filterQueryClause, tableName + ".value", "nt");
                DatabaseCommand.FillListParameters(filterQueryClause, cardIds, out List<long> _);
            }

            DatabaseCommand.ExecuteQuery(filterQueryClause, returnResult, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// Executes the stored query text without copying or restriction, binding only the Where
        /// parameters of filterQuery.
        /// </summary>
        public override DataSet Execute(FilterQueryClause filterQuery)
        {
            DataSet returnResult = new DataSet();
            DatabaseCommand.ExecuteQuery(filterQuery.Query, returnResult,
                filterQuery.Where.DatabaseParameters, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// Executes the level query as is, with its own parameter collection.
        /// </summary>
        public override DataSet Execute(FilterLevelQuery filterLevelQuery)
        {
            DataSet returnResult = new DataSet();
            DatabaseCommand.ExecuteQuery(filterLevelQuery.Query, returnResult,
                                         filterLevelQuery.DatabaseParameters, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// A single revision id is bound directly as @RevisionId.
        /// </summary>
        public override DataSet Execute(FilterRevisionObjectQuery filterRevisionObjectQuery, List<string> revisionIds)
        {
            DataSet returnResult = new DataSet();
            long revisionIdCount = revisionIds.Count;
            if (revisionIdCount <= 0)
            {
                return returnResult;
            }

            // A copy is extended, so the revision query object keeps only its original conditions
            // for later calls.
            DatabaseQuery filterQueryClause = filterRevisionObjectQuery.GenerateCopy();
            if (revisionIdCount == 1)
            {
                if (filterQueryClause.Where.Length > 0)
                {
                    filterQueryClause.Where.Append("and ");
                }

                // Same comparison as the Oracle version, written with "@RevisionId" and a space
                // after the equals sign.
                filterQueryClause.Where.Append(filterRevisionObjectQuery.RevisionIdFilterColumnName + "= @RevisionId ");
                string revisionId = revisionIds[0];
                filterQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@RevisionId", revisionId));
                revisionIds.Remove(revisionId); //We want to support a delta moving off the filter, if not yet supported by the client
            }
            else
            {
                // Several revision ids are matched through the string table on
                // RevisionIdFilterColumnName.
                DatabaseCommand.AppendListToStringTable(filterQueryClause, filterRevisionObjectQuery.RevisionIdFilterColumnName, "st");
                DatabaseCommand.FillListParameters(filterQueryClause, revisionIds, out List<string> _);
            }

            DatabaseCommand.ExecuteQuery(filterQueryClause, returnResult, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// Card-id restriction on a revision-object query, matched on the caller's
        /// filterColumnName.
        /// </summary>
        public override DataSet Execute(FilterRevisionObjectQuery filterRevisionObjectQuery, string filterColumnName, List<long> cardIds)
        {
            DataSet returnResult = new DataSet();
            long cardIdsCount = cardIds.Count;
            if (cardIdsCount <= 0)
            {
                return returnResult;
            }

            // Copies the revision query before any "and" condition or list join is appended.
            DatabaseQuery filterQueryClause = filterRevisionObjectQuery.GenerateCopy();
            if (cardIdsCount == 1)
            {
                if (filterQueryClause.Where.Length > 0)
                {
                    filterQueryClause.Where.Append("and ");
                }

                filterQueryClause.Where.Append(filterColumnName + "= @CardId ");
                long cardId = cardIds[0];
                filterQueryClause.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@CardId", cardId));
                cardIds.Remove(cardId); //We want to support a delta moving off the filter, if not yet supported by the client
            }
            else
            {
                DatabaseCommand.AppendListToNumberTable(filterQueryClause, filterColumnName, "nt");
                DatabaseCommand.FillListParameters(filterQueryClause, cardIds, out List<long> _);
            }

            DatabaseCommand.ExecuteQuery(filterQueryClause, returnResult, DatabaseCommentHelper.Generate());
            return returnResult;
        }

        /// <summary>
        /// Parent lookup for SQL Server; unlike the Oracle version, fieldId is bound as a
        /// parameter.
        /// </summary>
        public override DataSet GetParents(long fieldId, List<long> cardIds)
        {
            DataSet returnResult = new DataSet();
            if (cardIds.Count <= 0)
            {
                return returnResult;
            }

            DatabaseQuery filterQuery = new DatabaseQuery();
            filterQuery.Select.Append("c.card_id CARDID, cv.value FILTEREDVALUE, c.type_card_id ISHTYPE ");
            // Both tables are schema-qualified and read with the readcommitted hint; the aliases
            // cv and c are the ones used in the select list and the security part.
            filterQuery.From.Append(this.DatabaseCommand.SchemaName + ".card_values cv with (readcommitted), " + this.DatabaseCommand.SchemaName + ".card c with (readcommitted) ");
            // The fixed join and status conditions make WHERE non-empty, so every later piece
            // starts with "and ".
            filterQuery.Where.Append("cv.card_id = c.card_id and cv.field_id = @FieldId and c.status = ' ' and c.is_level = 3 ");
            filterQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@FieldId", fieldId));

            if (Core.Identity.Authorization.Current.CheckSecurity)
            {
                // When CheckSecurity is true, the rights of Authorization.Current are applied to
                // both card id columns before the id restriction is appended.
                DatabaseCommand.AppendSecurityPart(filterQuery, new[] { "cv.card_id", "c.card_id" }, Core.Identity.Authorization.Current.UserRights);
            }

            if (cardIds.Count == 1)
            {
                filterQuery.Where.Append("and cv.value = @CardId ");
                long cardId = cardIds[0];
                filterQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@CardId", cardId));
                cardIds.Remove(cardId); //We want to support a delta moving off the filter, if not yet supported by the client
            }
            else
            {
                // With two or more ids, cv.value is joined to the number table and the ids are
                // bound through FillListParameters.
                DatabaseCommand.AppendListToNumberTable(filterQuery, "cv.value", "nt");
                DatabaseCommand.FillListParameters(filterQuery, cardIds, out List<long> _);
            }

            DatabaseCommand.ExecuteQuery(filterQuery, returnResult, DatabaseCommentHelper.Generate());
            return returnResult;
        }
    }
    #endregion
}
