/*
 * Runs project and assignee lookups through an IProjectSelectorData object, which builds and
 * executes the SQL, and wraps the rows in project result sets. Each public method follows the same
 * shape: start a timer, log the inputs at debug level, fetch or build the result, record its row
 * count, and end the timer in a finally block. The timing is therefore logged even when the lookup
 * throws. The filter methods then hand the result and the filter values to SelectorService.Refine.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Core.Interfaces.Project;

namespace Dalvovia.RalreRa.Core.Project.Selector
{
    /// <summary>
    /// Public entry point for project lookups. The assignee level (ProjectAssignee, or Version as
    /// the business layer names it) gives one row per project and assignee; any other level gives
    /// one row per project. Each call is timed, and the log records the number of rows returned.
    /// </summary>
    public class ProjectSelector
    {
        readonly ILogService _logService;
        private readonly ISHLevel _requestedLevel;
        private readonly IProjectSelectorData _projectSelectorData;

        /// <summary>
        /// Uses the one level as both the requested and the filter level; for example
        /// ProjectAssignee selects from v_ISH_ProjectAssignees, the view ProjectSelectorData picks
        /// when both levels are assignee levels.
        /// </summary>
        public ProjectSelector(ISHLevel requestedLevel) : this(requestedLevel, requestedLevel)
        {
        }

        /// <summary>
        /// Picks the Oracle or SQL Server data object through ProjectSelectorData.Create and a log
        /// service from LogService.Create.
        /// </summary>
        public ProjectSelector(ISHLevel requestedLevel, ISHLevel filterLevel) : this(ProjectSelectorData.Create(requestedLevel, filterLevel), LogService.Create())
        {
        }

        internal ProjectSelector(IProjectSelectorData projectSelectorData, ILogService logService)
        {
            // The requested level is taken from the data object, so the result sets built here and
            // the SQL built there use the same level.
            _requestedLevel = projectSelectorData.RequestedLevel;
            _projectSelectorData = projectSelectorData;
            _logService = logService;
        }

        public IProjectFilterResultSet GetProject(string projectId)
        {
            // Stays 0 unless the result is built, so a failing lookup logs 0 records in the
            // finally block.
            int resultSetCount = 0;
            TimerToken perfToken = _logService.TimerBegin("");
            try
            {
                _logService.DebugVariables(new[] { nameof(projectId) }, new object[] { projectId });
                ProjectFilterResultSet result = new ProjectFilterResultSet(_requestedLevel);
                // The DataSet returned by the data object is added to a new result set whose
                // possible levels follow _requestedLevel.
                result.Add(_projectSelectorData.GetProject(projectId));
                resultSetCount = result.Count;
                return result;
            }
            finally
            {
                _logService.TimerEnd(perfToken, $"ProjectFilterResultSet contains {resultSetCount} records");
            }
        }

        public IProjectFilterResultSet GetAssignee(long assigneeCardId)
        {
            int resultSetCount = 0;
            TimerToken perfToken = _logService.TimerBegin("");
            try
            {
                _logService.DebugVariables(new[] { nameof(assigneeCardId) }, new object[] { assigneeCardId });
                ProjectFilterResultSet result = new ProjectFilterResultSet(_requestedLevel);
                result.Add(_projectSelectorData.GetAssignee(assigneeCardId));
                resultSetCount = result.Count;
                return result;
            }
            finally
            {
                _logService.TimerEnd(perfToken, $"ProjectFilterResultSet contains {resultSetCount} records");
            }
        }

        public IProjectFilterResultSet Filter(FilterFieldValues filterFieldValues, UniqueStringList projectIds)
        {
            int resultSetCount = 0;
            TimerToken perfToken = _logService.TimerBegin("");
            try
            {
                _logService.DebugVariables(new[] { nameof(projectIds) }, new object[] { projectIds });
                IProjectFilterResultSet result = _projectSelectorData.GenerateFilterResultSet(filterFieldValues, projectIds);
                // Refine runs only when filter values were given. Filters that
                // GenerateFilterResultSet did not put into the SQL, because the query length limit
                // was reached, still have FilterApplied false when they reach Refine.
                if (filterFieldValues.Count > 0)
                {
                    SelectorService selectorService = new SelectorService(_requestedLevel, null);
                    selectorService.Refine(result, filterFieldValues);
                }
                resultSetCount = result.Count;
                return result;
            }
            finally
            {
                _logService.TimerEnd(perfToken, $"ProjectFilterResultSet contains {resultSetCount} records");
            }
        }

        /// <summary>
        /// Same as the overload above, but over all projects.
        /// </summary>
        public IProjectFilterResultSet Filter(FilterFieldValues filterFieldValues)
        {
            int resultSetCount = 0;
            TimerToken perfToken = _logService.TimerBegin("");
            try
            {
                // Unlike the overload above, the inputs are not logged at debug level before the
                // query is built.
                IProjectFilterResultSet result = _projectSelectorData.GenerateFilterResultSet(filterFieldValues);
                if (filterFieldValues.Count > 0)
                {
                    SelectorService selectorService = new SelectorService(_requestedLevel, null);
                    selectorService.Refine(result, filterFieldValues);
                }
                resultSetCount = result.Count;
                return result;
            }
            finally
            {
                _logService.TimerEnd(perfToken, $"ProjectFilterResultSet contains {resultSetCount} records");
            }
        }
    }
}
