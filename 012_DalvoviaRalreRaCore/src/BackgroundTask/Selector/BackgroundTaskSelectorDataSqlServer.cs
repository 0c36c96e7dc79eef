/*
 * Builds the SQL Server query for background tasks in the same order as the Oracle class, with
 * schema-qualified names and read committed hints, and rejects a query whose text grows too long.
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
	internal class BackgroundTaskSelectorDataSqlServer : BackgroundTaskSelectorData
	{

		public BackgroundTaskSelectorDataSqlServer(ISHBackgroundTaskLevel requestedLevel) : base(requestedLevel)
		{
		}

		public override DatabaseQuery GenerateQuery(FilterTableFieldValues filterValues, TableFieldValues requestedValues)
		{
			DatabaseQuery dbQuery = InitializeSelectClause();
			AppendSelectClause(dbQuery, requestedValues);
			string taskTableAlias = TableSelectorAssist.GetTableAlias("ISH_BTTASK");
			string historyTableAlias = TableSelectorAssist.GetTableAlias("ISH_BTHISTORY");
			// Schema-qualified and read with a read committed hint.
			dbQuery.From.Append(DatabaseCommand.SchemaName + ".ISH_BTTASK " + taskTableAlias + " with (readcommitted)");
			if (RequestedLevel == ISHBackgroundTaskLevel.Latest || RequestedLevel == ISHBackgroundTaskLevel.History)
				dbQuery.From.Append($" left outer join {DatabaseCommand.SchemaName}.ISH_BTHISTORY {historyTableAlias} with (readcommitted) on {taskTableAlias}.TASKID = {historyTableAlias}.TASKID");
			AppendWhereClause(dbQuery, filterValues);
			// The length is measured with the where parameters written into the text; 15000
			// characters pass and 15001 throw, and the error is logged before it is thrown, so the
			// caller gets no query.
			if (DatabaseCommand.ReplaceParametersInCommandText(dbQuery.Query, dbQuery.Where.DatabaseParameters).Length > 15000)
			{
				SystemFailureException exception = new SystemFailureException($"The filter query is too large (max length = {15000}).");
				LogService.ErrorException((string)null, exception);
				throw exception;
			}
			return dbQuery;
		}
	}
}
