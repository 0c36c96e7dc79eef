/*
 * Builds the Oracle query for background tasks: select clause first, then the task table and, for
 * the Latest and History levels, its history, then the where clause from the filter values.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Core.BackgroundTask.Selector
{
	internal class BackgroundTaskSelectorDataOracle : BackgroundTaskSelectorData
	{
		public BackgroundTaskSelectorDataOracle(ISHBackgroundTaskLevel requestedLevel) : base(requestedLevel)
		{
		}
		public override DatabaseQuery GenerateQuery(FilterTableFieldValues filterValues, TableFieldValues requestedValues)
		{
			DatabaseQuery dbQuery = InitializeSelectClause();
			AppendSelectClause(dbQuery, requestedValues);
			// Both aliases are looked up by table name and reused in the join condition.
			string taskTableAlias = TableSelectorAssist.GetTableAlias("ISH_BTTASK");
			string historyTableAlias = TableSelectorAssist.GetTableAlias("ISH_BTHISTORY");
			// Oracle form: no schema prefix and no table hint, unlike the SQL Server class.
			dbQuery.From.Append("ISH_BTTASK " + taskTableAlias);
			// The history table is joined only for the Latest and History levels. A left outer join keeps tasks
			// that have no history rows yet.
			if (RequestedLevel == ISHBackgroundTaskLevel.Latest || RequestedLevel == ISHBackgroundTaskLevel.History)
				dbQuery.From.Append($" left outer join ISH_BTHISTORY {historyTableAlias} on {taskTableAlias}.TASKID = {historyTableAlias}.TASKID");
			// Unlike the SQL Server class, no length check follows the where clause.
			AppendWhereClause(dbQuery, filterValues);
			return dbQuery;
		}
	}
}
