/*
 * Builds and runs the SQL behind ProjectSelector: a start query over one of three project views,
 * plus filter clauses that fit a length limit and the user-rights restriction. Create chooses the
 * Oracle or SQL Server subclass, which sets DatabaseSchemaPrefix and implements the single-project
 * and single-assignee lookups. Each query selects PROJECT_CARD_ID and ASSIGNEE_CARD_ID, the
 * columns ProjectFilterResultSet creates, and the rows are added to such a result set.
 */
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Interfaces.Project;
using Dalvovia.RalreRa.Core.Services.Selector.FilterFieldValueQuery;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.Project.Selector
{
    /// <summary>
    /// Shared query building for project lookups, in the same way as the annotation selector.
    /// Subclasses supply the schema prefix and the SQL that is specific to each database.
    /// </summary>
    internal abstract class ProjectSelectorData : BaseCoreData, IProjectSelectorData
    {
        /// <summary>
        /// Alias of the view in every FROM clause; the three column constants below are qualified
        /// with it, so all SQL here refers to the view as p.
        /// </summary>
        private const string ProjectTableAlias = "p";
        protected const string ProjectColumnNameProjectId = ProjectTableAlias + ".PROJECTID";
        protected const string ProjectColumnNameProjectCardId = ProjectTableAlias + ".PROJECTCARDID";
        protected const string ProjectColumnNameAssigneeCardId = ProjectTableAlias + ".ASSIGNEECARDID";

        public ISHLevel RequestedLevel { get; }
        public ISHLevel FilterLevel { get; }
        protected string DatabaseSchemaPrefix { get; set; }

        public abstract DataSet GetProject(string projectId);
        public abstract DataSet GetAssignee(long assigneeCardId);

        /// <summary>
        /// Returns the Oracle subclass when IsOracleDatabase is true and the SQL Server subclass in
        /// every other case.
        /// </summary>
        public static ProjectSelectorData Create(ISHLevel requestedLevel, ISHLevel filterLevel)
        {
            if (IsOracleDatabase())
                return new ProjectSelectorDataOracle(requestedLevel, filterLevel);
            return new ProjectSelectorDataSqlServer(requestedLevel, filterLevel);
        }

        protected ProjectSelectorData(ISHLevel requestedLevel, ISHLevel filterLevel)
        {
            this.RequestedLevel = requestedLevel;
            this.FilterLevel = filterLevel;
        }

        /// <summary>
        /// The assignee rows are asked for with ProjectAssignee, or with Version as the business
        /// layer names the assignee level.
        /// </summary>
        internal static bool IsAssigneeLevel(ISHLevel level)
        {
            return level == ISHLevel.ProjectAssignee || level == ISHLevel.Version;
        }

        public IProjectFilterResultSet GenerateFilterResultSet(FilterFieldValues filterFieldValues, UniqueStringList projectIds)
        {
            // Filters that fit are put into the SQL and marked FilterApplied before any rows are
            // read.
            DatabaseQuery query = InitializeDatabaseStartQuery(filterFieldValues);
            ProjectFilterResultSet result = new ProjectFilterResultSet(RequestedLevel);
            List<string> projects = new List<string>(projectIds);
            while (projects.Count > 0)
            {
                result.Add(Execute(query, projects, ProjectColumnNameProjectId));
            }
            return result;
        }

        public IProjectFilterResultSet GenerateFilterResultSet(FilterFieldValues filterFieldValues)
        {
            DatabaseQuery query = InitializeDatabaseStartQuery(filterFieldValues);
            DataSet result = new DataSet();
            // Runs the query with no id restriction, so the rows cover every project the view, the
            // filters and the security part let through.
            DatabaseCommand.ExecuteQuery(query, result, DatabaseCommentHelper.Generate());
            ProjectFilterResultSet projectFilterResult = new ProjectFilterResultSet(RequestedLevel);
            projectFilterResult.Add(result);
            return projectFilterResult;
        }

        /// <summary>
        /// The select list always yields the two columns of ProjectFilterResultSet. Without
        /// assignees, ASSIGNEE_CARD_ID is selected as null. The view depends on both the requested
        /// and the filter level, as for annotations and their replies.
        /// </summary>
        protected DatabaseQuery InitializeDatabaseStartQuery()
        {
            DatabaseQuery dbQuery = new DatabaseQuery();
            dbQuery.Select.Append(ProjectColumnNameProjectCardId + " PROJECT_CARD_ID, ");
            if (!string.IsNullOrEmpty(DatabaseSchemaPrefix))
                dbQuery.From.Append(DatabaseSchemaPrefix);
            // Example: requested Version with filter Project selects from
            // v_ISH_ProjectsAndOptAssignees; requested and filter Version select from
            // v_ISH_ProjectAssignees; requested Project selects from v_ISH_Projects whatever the
            // filter level. With a prefix of "S." the FROM reads "S.v_ISH_Projects p".
            if (IsAssigneeLevel(RequestedLevel))
            {
                dbQuery.Select.Append(ProjectColumnNameAssigneeCardId + " ASSIGNEE_CARD_ID");
                dbQuery.From.Append(IsAssigneeLevel(FilterLevel) ? "v_ISH_ProjectAssignees " : "v_ISH_ProjectsAndOptAssignees ");
            }
            else
            {
                // A null column keeps the two-column shape, so each row becomes a project entry
                // whose AssigneeCardId stays 0.
                dbQuery.Select.Append("null ASSIGNEE_CARD_ID");
                dbQuery.From.Append("v_ISH_Projects ");
            }
            dbQuery.From.Append(ProjectTableAlias);
            return dbQuery;
        }

        private DatabaseQuery InitializeDatabaseStartQuery(FilterFieldValues filterFieldValues)
        {
            int i = 0;
            DatabaseQuery query = InitializeDatabaseStartQuery();
            AppendSecurityPart(query);
            // Length of the start query with its parameters put into the text; each generated
            // clause adds its own length to this running total.
            int maxQueryLength = DatabaseCommand.ReplaceParametersInCommandText(query.Query, query.GetDatabaseParameters()).Length;

            FilterFieldValueQueryGenerator filterFieldValueQueryGenerator = new FilterFieldValueQueryGenerator(null);
            foreach (FilterFieldValue filterFieldValue in filterFieldValues)
            {
                if (filterFieldValue.FilterApplied == false)
                {
                    i++;
                    FilterFieldValueQueryClause filterFieldValueQuery = filterFieldValueQueryGenerator.Generate(filterFieldValue, i);
                    maxQueryLength += DatabaseCommand.ReplaceParametersInCommandText(filterFieldValueQuery.Query, filterFieldValueQuery.GetDatabaseParameters()).Length;
                    // Example: a start query of 400 characters and clauses of 300 give totals of
                    // 700 and 1000; a clause bringing the total to or past
                    // Constants.MaximumFilterQueryLength is not appended and the loop stops, so
                    // later filters are left out.
                    if (maxQueryLength >= Constants.MaximumFilterQueryLength)
                    {
                        break;
                    }

                    // Each clause brings its own tables, joined in the WHERE part; only the first
                    // clause goes in without a leading "and".
                    query.From.Append($", {filterFieldValueQuery.From}");
                    if (query.Where.Length > 0)
                        query.Where.Append("and ");
                    query.Where.Append(filterFieldValueQuery.Where);
                    query.Where.DatabaseParameters.Append(filterFieldValueQuery.Where.DatabaseParameters);

                    // Assignee-level filters join on the assignee card id. All other filters join
                    // on the project card id.
                    if (IsAssigneeLevel(filterFieldValue.IshLevel))
                        query.Where.Append($"and {ProjectColumnNameAssigneeCardId}={filterFieldValueQuery.CardIdColumnJoinWith} ");
                    else
                        query.Where.Append($"and {ProjectColumnNameProjectCardId}={filterFieldValueQuery.CardIdColumnJoinWith} ");
                    // Marks the filter so it is not generated again; this changes the caller's
                    // FilterFieldValue objects, so a later call with the same values skips them.
                    filterFieldValue.FilterApplied = true;
                }
            }
            return query;
        }

        private DataSet Execute(DatabaseQuery databaseQuery, List<string> projectIdList, string columnName)
        {
            DataSet resultSet = new DataSet();
            if (projectIdList.Count == 0)
                return resultSet;

            // The string-table join and list parameters are added to the query from GenerateCopy,
            // not to databaseQuery itself.
            DatabaseQuery listQuery = databaseQuery.GenerateCopy();
            DatabaseCommand.AppendListToStringTable(listQuery, columnName, "st");
            DatabaseCommand.FillListParameters(listQuery, projectIdList, out List<string> overflowValues);
            DatabaseCommand.ExecuteQuery(listQuery, resultSet, DatabaseCommentHelper.Generate());
            return resultSet;
        }

        /// <summary>
        /// Adds the user-rights restriction only when security checking is on. It is keyed on the
        /// project card id.
        /// </summary>
        protected void AppendSecurityPart(DatabaseQuery query)
        {
            // When CheckSecurity is off, no restriction is added and every row the query selects
            // is returned.
            if (Authorization.Current.CheckSecurity)
                DatabaseCommand.AppendSecurityPart(query, new[] { ProjectColumnNameProjectCardId }, Authorization.Current.UserRights);
        }
    }
}
