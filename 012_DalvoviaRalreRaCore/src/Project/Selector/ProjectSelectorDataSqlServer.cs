/*
 * Implements the single-project and single-assignee lookups for SQL Server: each builds the shared
 * start query on the schema-qualified view, adds an equality condition with a named parameter,
 * appends the user-rights restriction and fills a new DataSet.
 */
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;

namespace Dalvovia.RalreRa.Core.Project.Selector
{
    /// <summary>
    ///     SQL Server implementation of the <see cref="ProjectSelectorData" /> data layer object.
    /// </summary>
    internal class ProjectSelectorDataSqlServer : ProjectSelectorData
    {
        public ProjectSelectorDataSqlServer(ISHLevel requestedLevel, ISHLevel filterLevel)
            : base(requestedLevel, filterLevel)
        {
            // SQL Server needs the schema-qualified view name.
            this.DatabaseSchemaPrefix = DatabaseCommand.SchemaName + ".";
        }

        public override DataSet GetProject(string projectId)
        {
            DatabaseQuery dataQuery = InitializeDatabaseStartQuery();
            // Matches p.PROJECTID against @ProjectId, so the id travels as a parameter value
            // rather than in the SQL text.
            dataQuery.Where.Append($"{ProjectColumnNameProjectId} = @ProjectId");
            dataQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@ProjectId", projectId));
            AppendSecurityPart(dataQuery);
            DataSet dataSet = new DataSet();
            DatabaseCommand.ExecuteQuery(dataQuery, dataSet, DatabaseCommentHelper.Generate());
            return dataSet;
        }

        public override DataSet GetAssignee(long assigneeCardId)
        {
            DatabaseQuery dataQuery = InitializeDatabaseStartQuery();
            // Matches p.ASSIGNEECARDID, the column the start query selects as ASSIGNEE_CARD_ID at
            // an assignee level.
            dataQuery.Where.Append($"{ProjectColumnNameAssigneeCardId} = @AssigneeCardId");
            dataQuery.Where.DatabaseParameters.Add(DatabaseCommand.CreateParameter("@AssigneeCardId", assigneeCardId));
            AppendSecurityPart(dataQuery);
            DataSet dataSet = new DataSet();
            DatabaseCommand.ExecuteQuery(dataQuery, dataSet, DatabaseCommentHelper.Generate());
            return dataSet;
        }
    }
}
