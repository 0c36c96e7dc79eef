using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Interfaces.Project;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.Project.Selector
{
    /// <summary>
    /// Typed view of one result row. IshLevel tells whether the row is a project or an assignee.
    /// </summary>
    public class ProjectFilterResultSetEntry : FilterResultSetEntry, IProjectFilterResultSetEntry
    {
        public long ProjectCardId { get; }
        public long AssigneeCardId { get; }
        public ISHLevel IshLevel { get; }

        public ProjectFilterResultSetEntry(DataRow resultSetEntry)
            : base(resultSetEntry)
        {
            this.IshType = ISHType.ISHProject;
            this.ProjectCardId = IshConverter.ToLong("PROJECT_CARD_ID", this.ResultSetEntry["PROJECT_CARD_ID"]);
            // A null ASSIGNEE_CARD_ID marks a plain project row; AssigneeCardId then stays 0.
            if (ResultSetEntry.IsNull("ASSIGNEE_CARD_ID"))
                IshLevel = ISHLevel.Project;
            else
            {
                AssigneeCardId = IshConverter.ToLong("ASSIGNEE_CARD_ID", ResultSetEntry["ASSIGNEE_CARD_ID"]);
                IshLevel = ISHLevel.ProjectAssignee;
            }
        }
    }
}
