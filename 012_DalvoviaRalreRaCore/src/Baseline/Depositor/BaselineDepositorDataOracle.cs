/*
 * Writes baseline rows to the ISH_BASELINE table on Oracle in batches. Each method builds one
 * parameterised statement, binds its parameters to the DataSet's columns by source-column name,
 * and lets an OracleDataAdapter send every row of the first table as one batch. The connection is
 * created for each call and disposed afterwards. The insert writes all columns, the update
 * rewrites version, author, modification date and source, and the delete removes rows. Both update
 * and delete find a row by the pair CARD_ID and LOGICALID.
 */
using System;
using System.Data;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using ProjectConfiguration = Dalvovia.RalreRa.Configuration.ProjectConfiguration;
namespace Dalvovia.RalreRa.Core.Baseline.Depositor
{
    internal class BaselineDepositorDataOracle : BaselineDepositorData
    {
        #region Constructors

        public BaselineDepositorDataOracle() : base()
        {
        }

        #endregion
        #region Protected Methods

        protected override void BatchInsert(DataSet baselineEntryInsertDataSet)
        {
            // The batch size equals the row count, so the whole table is sent as a single batch.
            int batchSize = baselineEntryInsertDataSet.Tables[0].Rows.Count;
            StringBuilder insertStatement = new StringBuilder();
            insertStatement.Append("insert into ISH_BASELINE(");
            insertStatement.Append("CARD_ID, ");
            insertStatement.Append("LOGICALID, ");
            insertStatement.Append("VERSIONNUMBER, ");
            insertStatement.Append("AUTHOR, ");
            insertStatement.Append("CREATED, ");
            insertStatement.Append("MODIFIED, ");
            insertStatement.Append("SOURCE, ");
            insertStatement.Append("DATETIMEKIND) ");
            // The placeholders use Oracle's colon syntax, and each one is filled from the
            // parameter bound to it below.
            insertStatement.AppendLine(@"values(:CardId, :LogicalId, :VersionNumber, :Author, :CreationDate, :ModificationDate, :Source, :DateTimeKind)");

            using (OracleConnection connection = new OracleConnection(ProjectConfiguration.Current.DatabaseConfiguration.GetNormalizedConnectionString()))
            {
                OracleDataAdapter adapter = new OracleDataAdapter();
                // The adapter gets the command together with its connection. DbDataAdapter.Update
                // opens a closed connection by itself and closes it again when it is done.
                adapter.InsertCommand = new OracleCommand(insertStatement.ToString(), connection);
                // CommandTimeout takes whole seconds, so the cast drops any fraction; for example,
                // 90.7 seconds becomes 90.
                adapter.InsertCommand.CommandTimeout = (int)DatabaseConfiguration.CommandTimeOut.TotalSeconds;
                // Each parameter names its DataSet source column, so the values of each row are
                // copied into the command when that row is sent. OracleCommand binds by position
                // unless BindByName is set, so the parameters are added in the same order as their
                // placeholders appear.
                adapter.InsertCommand.Parameters.Add("CardId", OracleDbType.Decimal, 10, "CARD_ID");
                adapter.InsertCommand.Parameters.Add("LogicalId", OracleDbType.Varchar2, 255, "LOGICALID");
                adapter.InsertCommand.Parameters.Add("VersionNumber", OracleDbType.Varchar2, 80, "VERSIONNUMBER");
                adapter.InsertCommand.Parameters.Add("Author", OracleDbType.Decimal, 10, "AUTHOR");
                adapter.InsertCommand.Parameters.Add("CreationDate", OracleDbType.Date, 50, "CREATED");
                adapter.InsertCommand.Parameters.Add("ModificationDate", OracleDbType.Date, 50, "MODIFIED");
                adapter.InsertCommand.Parameters.Add("Source", OracleDbType.Decimal, 10, "SOURCE");
                adapter.InsertCommand.Parameters.Add("DateTimeKind", OracleDbType.Varchar2, 5, "DATETIMEKIND");
                // None keeps the adapter from writing command results back into the DataSet rows.
                adapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;
                adapter.UpdateBatchSize = batchSize;
                adapter.Update(baselineEntryInsertDataSet);
            }
        }
        protected override void BatchUpdate(DataSet baselineEntryUpdateDataSet)
        {
            int batchSize = baselineEntryUpdateDataSet.Tables[0].Rows.Count;
            StringBuilder updateStatement = new StringBuilder();
            updateStatement.Append("update ISH_BASELINE set ");
            updateStatement.Append("VERSIONNUMBER = :VersionNumber, ");
            updateStatement.Append("AUTHOR = :Author, ");
            updateStatement.Append("MODIFIED = :ModificationDate, ");
            updateStatement.Append("SOURCE = :Source ");
            updateStatement.Append("where CARD_ID = :CardId ");
            updateStatement.Append("and LOGICALID = :LogicalId ");

            using (OracleConnection connection = new OracleConnection(ProjectConfiguration.Current.DatabaseConfiguration.GetNormalizedConnectionString()))
            {
                OracleDataAdapter adapter = new OracleDataAdapter();
                // The update statement is placed in InsertCommand. DataAdapter.Update runs
                // InsertCommand only for rows whose RowState is Added, so the rows passed in must
                // be in that state for the statement to run.
                adapter.InsertCommand = new OracleCommand(updateStatement.ToString(), connection);
                adapter.InsertCommand.CommandTimeout = (int)DatabaseConfiguration.CommandTimeOut.TotalSeconds;
                // The order follows the statement: the four SET values first, then CARD_ID and
                // LOGICALID for the WHERE clause, as positional binding requires.
                adapter.InsertCommand.Parameters.Add("VersionNumber", OracleDbType.Varchar2, 80, "VERSIONNUMBER");
                adapter.InsertCommand.Parameters.Add("Author", OracleDbType.Decimal, 10, "AUTHOR");
                adapter.InsertCommand.Parameters.Add("ModificationDate", OracleDbType.Date, 50, "MODIFIED");
                adapter.InsertCommand.Parameters.Add("Source", OracleDbType.Decimal, 10, "SOURCE");
                adapter.InsertCommand.Parameters.Add("CardId", OracleDbType.Decimal, 10, "CARD_ID");
                adapter.InsertCommand.Parameters.Add("LogicalId", OracleDbType.Varchar2, 255, "LOGICALID");
                adapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;
                adapter.UpdateBatchSize = batchSize;
                adapter.Update(baselineEntryUpdateDataSet);
            }
        }
        protected override void BatchDelete(DataSet baselineEntryDeleteDataSet)
        {
            int batchSize = baselineEntryDeleteDataSet.Tables[0].Rows.Count;
            StringBuilder deleteStatement = new StringBuilder();
            deleteStatement.Append("delete from ISH_BASELINE ");
            deleteStatement.Append("where CARD_ID = :CardId ");
            deleteStatement.Append("and LOGICALID = :LogicalId ");

            using (OracleConnection connection = new OracleConnection(ProjectConfiguration.Current.DatabaseConfiguration.GetNormalizedConnectionString()))
            {
                OracleDataAdapter adapter = new OracleDataAdapter();
                // As with the update, the delete runs through InsertCommand, so it is issued once
                // for each row in the Added state.
                adapter.InsertCommand = new OracleCommand(deleteStatement.ToString(), connection);
                adapter.InsertCommand.CommandTimeout = (int)DatabaseConfiguration.CommandTimeOut.TotalSeconds;
                // Only the two key columns are bound, and every other column in the DataSet is
                // ignored.
                adapter.InsertCommand.Parameters.Add("CardId", OracleDbType.Decimal, 10, "CARD_ID");
                adapter.InsertCommand.Parameters.Add("LogicalId", OracleDbType.Varchar2, 255, "LOGICALID");
                adapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;
                adapter.UpdateBatchSize = batchSize;
                adapter.Update(baselineEntryDeleteDataSet);
            }
        }

        #endregion
    }
}
