/*
 * Writes baseline rows to ISH_BASELINE on SQL Server in batches, following the same pattern as
 * BaselineDepositorDataOracle. Each method builds one parameterised insert, update or delete
 * statement and binds its parameters to the DataSet columns by source-column name. A
 * SqlDataAdapter then sends every row of the first table as one batch. Table names carry the
 * DatabaseCommand.SchemaName prefix, placeholders use the @ syntax, text columns are NVarChar and
 * dates are DateTime. Each call opens its own SqlConnection in a using block, so the connection is
 * disposed even if Update throws.
 */
using System;
using System.Data;
using System.Text;
using Microsoft.Data.SqlClient;
using ProjectConfiguration = Dalvovia.RalreRa.Configuration.ProjectConfiguration;
namespace Dalvovia.RalreRa.Core.Baseline.Depositor
{
    internal class BaselineDepositorDataSqlServer : BaselineDepositorData
    {
        #region Constructors

        public BaselineDepositorDataSqlServer() : base()
        {
        }

        #endregion
        #region Protected Methods

        protected override void BatchInsert(DataSet baselineEntryInsertDataSet)
        {
            // An empty table gives 0, which SqlDataAdapter reads as no batch limit. Update then
            // has no rows to send.
            int batchSize = baselineEntryInsertDataSet.Tables[0].Rows.Count;
            StringBuilder insertStatement = new StringBuilder();
            // The table is qualified with the configured schema name, which is inserted into the
            // statement as plain text.
            insertStatement.Append("insert into " + DatabaseCommand.SchemaName + ".ISH_BASELINE(");
            insertStatement.Append("CARD_ID, ");
            insertStatement.Append("LOGICALID, ");
            insertStatement.Append("VERSIONNUMBER, ");
            insertStatement.Append("AUTHOR, ");
            insertStatement.Append("CREATED, ");
            insertStatement.Append("MODIFIED, ");
            insertStatement.Append("SOURCE, ");
            insertStatement.Append("DATETIMEKIND) ");
            insertStatement.AppendLine(@"values(@CardId, @LogicalId, @VersionNumber, @Author, @CreationDate, @ModificationDate, @Source, @DateTimeKind)");

            using (SqlConnection connection = new SqlConnection(ProjectConfiguration.Current.DatabaseConfiguration.GetNormalizedConnectionString()))
            {
                SqlDataAdapter adapter = new SqlDataAdapter();
                // The timeout is set in the object initializer. The cast to int truncates, so a
                // 30.9-second setting gives 30.
                adapter.InsertCommand = new SqlCommand(insertStatement.ToString(), connection) { CommandTimeout = (int)DatabaseConfiguration.CommandTimeOut.TotalSeconds };
                // SqlCommand binds by parameter name, so the order of these Add calls does not
                // need to match the statement. Each parameter takes its value from the named
                // DataSet column of the row being sent.
                adapter.InsertCommand.Parameters.Add("@CardId", SqlDbType.Decimal, 10, "CARD_ID");
                adapter.InsertCommand.Parameters.Add("@LogicalId", SqlDbType.NVarChar, 255, "LOGICALID");
                adapter.InsertCommand.Parameters.Add("@VersionNumber", SqlDbType.NVarChar, 80, "VERSIONNUMBER");
                adapter.InsertCommand.Parameters.Add("@Author", SqlDbType.Decimal, 10, "AUTHOR");
                adapter.InsertCommand.Parameters.Add("@CreationDate", SqlDbType.DateTime, 50, "CREATED");
                adapter.InsertCommand.Parameters.Add("@ModificationDate", SqlDbType.DateTime, 50, "MODIFIED");
                adapter.InsertCommand.Parameters.Add("@Source", SqlDbType.Decimal, 10, "SOURCE");
                adapter.InsertCommand.Parameters.Add("@DateTimeKind", SqlDbType.NVarChar, 5, "DATETIMEKIND");
                // Batching with an UpdateBatchSize other than 1 requires UpdatedRowSource to be
                // None or OutputParameters. None also leaves the DataSet rows unchanged after the
                // call.
                adapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;
                adapter.UpdateBatchSize = batchSize;
                adapter.Update(baselineEntryInsertDataSet);
            }
        }
        protected override void BatchUpdate(DataSet baselineEntryUpdateDataSet)
        {
            int batchSize = baselineEntryUpdateDataSet.Tables[0].Rows.Count;
            StringBuilder updateStatement = new StringBuilder();
            updateStatement.Append("update " + DatabaseCommand.SchemaName + ".ISH_BASELINE set ");
            updateStatement.Append("VERSIONNUMBER = @VersionNumber, ");
            updateStatement.Append("AUTHOR = @Author, ");
            updateStatement.Append("MODIFIED = @ModificationDate, ");
            updateStatement.Append("SOURCE = @Source ");
            updateStatement.Append("where CARD_ID = @CardId ");
            updateStatement.Append("and LOGICALID = @LogicalId ");

            using (SqlConnection connection = new SqlConnection(ProjectConfiguration.Current.DatabaseConfiguration.GetNormalizedConnectionString()))
            {
                SqlDataAdapter adapter = new SqlDataAdapter();
                // The update text sits in InsertCommand, which Update runs only for rows whose
                // RowState is Added, so the caller's rows need that state.
                adapter.InsertCommand = new SqlCommand(updateStatement.ToString(), connection) { CommandTimeout = (int)DatabaseConfiguration.CommandTimeOut.TotalSeconds };
                adapter.InsertCommand.Parameters.Add("@VersionNumber", SqlDbType.NVarChar, 80, "VERSIONNUMBER");
                adapter.InsertCommand.Parameters.Add("@Author", SqlDbType.Decimal, 10, "AUTHOR");
                adapter.InsertCommand.Parameters.Add("@ModificationDate", SqlDbType.DateTime, 50, "MODIFIED");
                adapter.InsertCommand.Parameters.Add("@Source", SqlDbType.Decimal, 10, "SOURCE");
                // CardId and LogicalId feed the WHERE clause and are matched to it by name.
                adapter.InsertCommand.Parameters.Add("@CardId", SqlDbType.Decimal, 10, "CARD_ID");
                adapter.InsertCommand.Parameters.Add("@LogicalId", SqlDbType.NVarChar, 255, "LOGICALID");
                adapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;
                adapter.UpdateBatchSize = batchSize;
                adapter.Update(baselineEntryUpdateDataSet);
            }
        }
        protected override void BatchDelete(DataSet baselineEntryDeleteDataSet)
        {
            int batchSize = baselineEntryDeleteDataSet.Tables[0].Rows.Count;
            StringBuilder deleteStatement = new StringBuilder();
            deleteStatement.Append("delete from " + DatabaseCommand.SchemaName + ".ISH_BASELINE ");
            deleteStatement.Append("where CARD_ID = @CardId ");
            deleteStatement.Append("and LOGICALID = @LogicalId ");

            using (SqlConnection connection = new SqlConnection(ProjectConfiguration.Current.DatabaseConfiguration.GetNormalizedConnectionString()))
            {
                SqlDataAdapter adapter = new SqlDataAdapter();
                // The delete also runs as InsertCommand, so each Added row produces one delete of
                // the matching CARD_ID and LOGICALID pair.
                adapter.InsertCommand = new SqlCommand(deleteStatement.ToString(), connection) { CommandTimeout = (int)DatabaseConfiguration.CommandTimeOut.TotalSeconds };
                adapter.InsertCommand.Parameters.Add("@CardId", SqlDbType.Decimal, 10, "CARD_ID");
                adapter.InsertCommand.Parameters.Add("@LogicalId", SqlDbType.NVarChar, 255, "LOGICALID");
                adapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;
                adapter.UpdateBatchSize = batchSize;
                adapter.Update(baselineEntryDeleteDataSet);
            }
        }

        #endregion
    }
}
