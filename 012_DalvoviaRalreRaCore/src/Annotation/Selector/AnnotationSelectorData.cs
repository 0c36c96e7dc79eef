/*
 * Builds and runs the SQL behind AnnotationSelector: Create picks the Oracle or SQL Server
 * subclass, which supplies the schema prefix, the single-id lookups and the logical id join. Every
 * query starts from InitializeDatabaseStartQuery, which picks the annotation view and columns from
 * the requested and filter levels. Filter field values become extra from and where parts until the
 * text would reach the maximum length, and id lists are bound by Execute; results are collected in
 * an AnnotationFilterResultSet at the requested level.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Interfaces.Annotation;
using Dalvovia.RalreRa.Core.Services.Selector.FilterFieldValueQuery;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Annotation.Selector
{
    internal abstract class AnnotationSelectorData : BaseCoreData, IAnnotationSelectorData
    {
        private const string AnnotationTableAlias = "a";
        protected const string AnnotationColumnNameAnnotationId = AnnotationTableAlias + ".ANNOTATIONID";
        protected const string AnnotationColumnNameAnnotationCardId = AnnotationTableAlias + ".ANNOTATIONCARDID";
        protected const string AnnotationColumnNameReplyCardId = AnnotationTableAlias + ".REPLYCARDID";

        public ISHLevel RequestedLevel { get; }
        public ISHLevel FilterLevel { get; }
        /// <summary>
        /// Set by subclasses; when not empty it is written directly in front of the view name, so
        /// it must end with its separator, as the SQL Server class does with the schema and a dot.
        /// </summary>
        protected string DatabaseSchemaPrefix { get; set; }

        public abstract DataSet Get(string annotationId);
        public abstract DataSet Get(long replyRef);

        public static AnnotationSelectorData Create(ISHLevel requestedLevel, ISHLevel filterLevel)
        {
            if (IsOracleDatabase())
                return new AnnotationSelectorDataOracle(requestedLevel, filterLevel);
            return new AnnotationSelectorDataSqlServer(requestedLevel, filterLevel);
        }

        protected AnnotationSelectorData(ISHLevel requestedLevel, ISHLevel filterLevel)
        {
            this.RequestedLevel = requestedLevel;
            this.FilterLevel = filterLevel;
        }

        public IAnnotationFilterResultSet GenerateFilterResultSet(FilterFieldValues filterFieldValues, UniqueStringList annotationIds)
        {
            DatabaseQuery query = InitializeDatabaseStartQuery(filterFieldValues);

            AnnotationFilterResultSet result = new AnnotationFilterResultSet(RequestedLevel);
            // Execute receives this new list built from the ids, not the caller's
            // UniqueStringList.
            List<string> annotations = new List<string>(annotationIds);

            while (annotations.Count > 0)
            {
                // Each pass adds the rows Execute returns for the ids in the list, matched on
                // a.ANNOTATIONID.
                result.Add(Execute(query, annotations, AnnotationColumnNameAnnotationId));
            }

            return result;
        }

        public IAnnotationFilterResultSet GenerateFilterResultSet(FilterFieldValues filterFieldValues)
        {
            DatabaseQuery query = InitializeDatabaseStartQuery(filterFieldValues);

            DataSet result = new DataSet();
            DatabaseCommand.ExecuteQuery(query, result, DatabaseCommentHelper.Generate());
            AnnotationFilterResultSet annotationFilterResult = new AnnotationFilterResultSet(RequestedLevel);
            annotationFilterResult.Add(result);
            return annotationFilterResult;
        }

        public IAnnotationFilterResultSet GenerateFilterResultSet(MultiCardFieldValue logicalCardFieldValues)
        {
            IFieldDefinition contentLogicalIdField =
                ProjectConfiguration.Current.GetFieldDefinition("FISHCONTENTOBJLOGICALID");
            AnnotationFilterResultSet annotationFilterResult = new AnnotationFilterResultSet(RequestedLevel);
            DatabaseQuery query = InitializeStartQueryForLogicalIds(contentLogicalIdField);
            List<string> logicalIds = logicalCardFieldValues.Value.ToStringList();
            while (logicalIds.Count > 0)
            {
                // The logical ids are matched against sv.rootword of the string_values rows joined
                // in by the subclass.
                annotationFilterResult.Add(Execute(query, logicalIds, "sv.rootword"));
            }
            return annotationFilterResult;
        }

        protected abstract DatabaseQuery InitializeStartQueryForLogicalIds(IFieldDefinition contentLogicalIdField);

        protected DatabaseQuery InitializeDatabaseStartQuery()
        {
            DatabaseQuery dbQuery = new DatabaseQuery();
            // Column aliases must match the column names of AnnotationFilterResultSet and the
            // entry; the trailing comma joins the reply column that follows.
            dbQuery.Select.Append(AnnotationColumnNameAnnotationCardId + " ANNOTATION_CARD_ID, ");
            if (!string.IsNullOrEmpty(DatabaseSchemaPrefix))
                dbQuery.From.Append(DatabaseSchemaPrefix);
            if (RequestedLevel == ISHLevel.Reply)
            {
                dbQuery.Select.Append(AnnotationColumnNameReplyCardId + " REPLY_CARD_ID");
                // With Reply requested, the filter level picks the view: Reply reads
                // v_ISH_AnnotationReplies, any other level reads v_ISH_AnnotationsAndOptReplies;
                // for example requested Reply with filter Annotation gives
                // "<schema>.v_ISH_AnnotationsAndOptReplies a" on SQL Server.
                dbQuery.From.Append((this.FilterLevel == ISHLevel.Reply ? "v_ISH_AnnotationReplies " : "v_ISH_AnnotationsAndOptReplies "));
            }
            else
            {
                // A null reply column keeps both result columns, so every entry comes out at
                // Annotation level.
                dbQuery.Select.Append("null REPLY_CARD_ID");
                dbQuery.From.Append("v_ISH_Annotations ");
            }

            dbQuery.From.Append(AnnotationTableAlias);
            return dbQuery;
        }

        private DatabaseQuery InitializeDatabaseStartQuery(FilterFieldValues filterFieldValues)
        {
            int i = 0;
            DatabaseQuery query = InitializeDatabaseStartQuery();
            AppendSecurityPart(query);

            int maxQueryLength = DatabaseCommand.ReplaceParametersInCommandText(query.Query, query.GetDatabaseParameters()).Length;

            FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(null);
            foreach (FilterFieldValue filterFieldValue in filterFieldValues)
            {
                if (filterFieldValue.FilterApplied == false)
                {
                    i++;
                    FilterFieldValueQueryClause filterFieldValueQuery = filterFieldValueQueryGenerator.Generate(filterFieldValue, i);
                    maxQueryLength += DatabaseCommand.ReplaceParametersInCommandText(filterFieldValueQuery.Query, filterFieldValueQuery.GetDatabaseParameters()).Length;

                    // Stops at the first filter that brings the total to the limit; it and all
                    // later filters keep FilterApplied false. For example, with a limit of 1000, a
                    // base of 300 and clauses of 500 and 600, the first is added at 800 and the
                    // loop stops at 1400.
                    if (maxQueryLength >= Constants.MaximumFilterQueryLength)
                    {
                        break;
                    }

                    query.From.Append($", {filterFieldValueQuery.From}");
                    // The where part may already hold text, so later conditions are joined with
                    // "and ".
                    if (query.Where.Length > 0)
                        query.Where.Append("and ");
                    query.Where.Append(filterFieldValueQuery.Where);
                    query.Where.DatabaseParameters.Append(filterFieldValueQuery.Where.DatabaseParameters);

                    // Ties the filter's card to the reply card column for Reply-level filters and
                    // to the annotation card column otherwise.
                    if (filterFieldValue.IshLevel == ISHLevel.Reply)
                        query.Where.Append($"and {AnnotationColumnNameReplyCardId}={filterFieldValueQuery.CardIdColumnJoinWith} ");
                    else
                        query.Where.Append($"and {AnnotationColumnNameAnnotationCardId}={filterFieldValueQuery.CardIdColumnJoinWith} ");
                    // Marks the caller's filter object, so a later call with the same values does
                    // not add it again.
                    filterFieldValue.FilterApplied = true;
                }
            }

            return query;
        }

        private DataSet Execute(DatabaseQuery databaseQuery, List<string> annotationIdList, string columnName)
        {
            DataSet resultSet = new DataSet();
            // An empty list returns an empty DataSet without running a query.
            if (annotationIdList.Count == 0)
                return resultSet;

            // The id list and its parameters are attached to GenerateCopy() of the query rather
            // than to the query the caller passes again on every loop pass.
            DatabaseQuery listQuery = databaseQuery.GenerateCopy();
            DatabaseCommand.AppendListToStringTable(listQuery, columnName, "st");
            DatabaseCommand.FillListParameters(listQuery, annotationIdList, out List<string> overflowValues);
            DatabaseCommand.ExecuteQuery(listQuery, resultSet, DatabaseCommentHelper.Generate());
            return resultSet;
        }

        protected void AppendSecurityPart(DatabaseQuery query)
        {
            // Applies only when security checking is on; rights are applied to the annotation card
            // id column.
            if (Authorization.Current.CheckSecurity)
                DatabaseCommand.AppendSecurityPart(query, new[] {AnnotationColumnNameAnnotationCardId}, Authorization.Current.UserRights);
        }
    }
}
