/*
 * Finds the projects that hold a given publication by running the base class's parent lookup at
 * the Project level, with debug logging of the inputs and a timer around the call.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
    /// <summary>The ProjectSelectorService is responsible for looking up the projects that hold a publication.</summary>
    public class ProjectSelectorService : SelectorService
    {
        /// <summary>Constructor</summary>
        public ProjectSelectorService() : base(ISHLevel.Project, null)
        {
        }

        /// <summary>The reverse lookup of a particular Publication to its Project(s)</summary>
        public void GetProjects(out CardRelationFilterResultSet filterResultSet, CardFilterFieldValue publicationVersionFilter)
        {
            // Assigned before the try so the finally block can read it even when GetParents
            // throws.
            filterResultSet = null;
            TimerToken filterTimer = LogService.TimerBegin(string.Empty);
            try
            {
                LogService.DebugVariables(new[] { "requestedLevel", "filterFieldValue" }, new object[] { RequestedLevel, publicationVersionFilter });
                filterResultSet = FilterResultSetGenerator.GetParents(publicationVersionFilter);
            }
            finally
            {
                // The record count is logged only when a result set was returned; otherwise the
                // timer ends with an empty message.
                LogService.TimerEnd(filterTimer, filterResultSet == null ? string.Empty : string.Format("FilterResultSet contains {0} records", filterResultSet.Count));
            }
        }
    }
}
