using System.Collections;
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Interfaces.Project;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Project.Selector
{
    /// <summary>
    /// Result set of project card ids, and assignee card ids when assignees were requested. Rows
    /// live in the first table of ResultSet, which has the two columns made in InitializeDataSet.
    /// </summary>
    public class ProjectFilterResultSet : FilterResultSet, IProjectFilterResultSet
    {
        public IProjectFilterResultSetEntry this[int index] => new ProjectFilterResultSetEntry(ResultSet.Tables[0].Rows[index]);

        internal ProjectFilterResultSet(ISHLevel requestedLevel) : base(requestedLevel)
        {
        }

        /// <summary>
        /// The project level (also named Language) is always allowed; the assignee level (also
        /// named Version) only when assignees were requested.
        /// </summary>
        public override List<ISHLevel> GetPossibleLevels()
        {
            List<ISHLevel> result = new List<ISHLevel> { ISHLevel.Project, ISHLevel.Language };
            if (ProjectSelectorData.IsAssigneeLevel(this.RequestedLevel))
            {
                result.Add(ISHLevel.ProjectAssignee);
                result.Add(ISHLevel.Version);
            }
            return result;
        }

        public IEnumerator<IProjectFilterResultSetEntry> GetEnumerator()
        {
            Reset();
            return this;
        }

        #region Overrides of FilterResultSet
        protected override string GetColumnName(ISHLevel level)
        {
            if (!GetPossibleLevels().Contains(level))
                throw new InvalidParameterException("ISHLevel", level.ToString(), $"The level conflicts with the requested level '{RequestedLevel}'");
            return ProjectSelectorData.IsAssigneeLevel(level) ? "ASSIGNEE_CARD_ID" : "PROJECT_CARD_ID";
        }

        /// <summary>
        /// Column names and Int64 types must match the aliases selected in
        /// ProjectSelectorData.InitializeDatabaseStartQuery.
        /// </summary>
        protected override void InitializeDataSet()
        {
            DataTable table = new DataTable();
            table.Columns.Add(CreateColumn("PROJECT_CARD_ID", "System.Int64"));
            table.Columns.Add(CreateColumn("ASSIGNEE_CARD_ID", "System.Int64"));
            this.ResultSet = new DataSet();
            this.ResultSet.Tables.Add(table);
        }
        #endregion

        public IProjectFilterResultSetEntry Current => new ProjectFilterResultSetEntry((DataRow)FilterResultSetEnumerator.Current);

        public void Dispose()
        {
        }

        object IEnumerator.Current => throw new Utilities.Common.Exceptions.NotImplementedException("Use the 'Current' property returning ProjectFilterResultSetEntry");
    }
}
