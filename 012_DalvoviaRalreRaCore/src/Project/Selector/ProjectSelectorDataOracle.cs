/*
 * Builds and runs Oracle queries that fetch project data, either by project id or by assignee card
 * id. Each method starts from the base class's starting query, adds one bound-parameter filter,
 * appends the security part and executes the query into a fresh DataSet that it returns.
 */
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;

namespace Dalvovia.RalreRa.Core.Project.Selector
{
    /// <summary>
    ///     Oracle implementation of the <see cref="ProjectSelectorData" /> data layer object.
    /// </summary>
    internal class ProjectSelectorDataOracle : ProjectSelectorData
    {
        /// <summary>
        ///     Creates a new instance for the specified constructor parameters.
        /// </summary>
        public ProjectSelectorDataOracle(ISHLevel requestedLevel, ISHLevel filterLevel)
            : base(requestedLevel, filterLevel)
        {
        }

        /// <inheritdoc/>
        public override DataSet GetProject(string projectId)
        {
            DatabaseQuery dataQuery = InitializeDatabaseStartQuery();
            // Oracle marks named bind parameters with a colon, and the name passed to
            // CreateParameter on the next line must match "ProjectId" without that colon.
            dataQuery.Where.Append("p.PROJECTID=:ProjectId");
            dataQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("ProjectId", projectId));
            // The security restriction is added after the id filter, so both end up in the same
            // query.
            AppendSecurityPart(dataQuery);
            DataSet dataSet = new DataSet();
            DatabaseCommand.ExecuteQuery(dataQuery, dataSet, DatabaseCommentHelper.Generate());
            return dataSet;
        }

        /// <inheritdoc/>
        public override DataSet GetAssignee(long assigneeCardId)
        {
            DatabaseQuery dataQuery = InitializeDatabaseStartQuery();
            // Same steps as GetProject, but the filter is on the assignee card column and the
            // bound value is a long.
            dataQuery.Where.Append("p.ASSIGNEECARDID=:AssigneeCardId");
            dataQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("AssigneeCardId", assigneeCardId));
            AppendSecurityPart(dataQuery);
            DataSet dataSet = new DataSet();
            DatabaseCommand.ExecuteQuery(dataQuery, dataSet, DatabaseCommentHelper.Generate());
            return dataSet;
        }
    }
}
