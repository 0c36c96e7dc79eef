/*
 * Writes cards and their field values to SQL Server. Card creation, deletion and delete checks
 * call stored procedures in the configured schema through the shared DatabaseCommand, reading
 * results from output parameters and turning chosen SqlException numbers into domain exceptions.
 * Bulk writes go through SqlDataAdapter batched inserts. Each Initialize…Query override builds the
 * StringBuilder statement that the matching Execute… override takes. The InsertFieldValues
 * overloads route each value type to a generic batch writer, which fills one DataSet per batch and
 * passes it to a shared adapter helper over one open connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using Microsoft.Data.SqlClient;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Containers;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Services.Depositor
{
    /// <summary>
    /// Most statements prefix their object with DatabaseConfiguration.SchemaName. The batch field
    /// value inserts use updateItems.ValueTable exactly as given.
    /// </summary>
    internal class DepositorServiceDataSqlServer : DepositorServiceData
    {
        public override long CreateCard(long cardTypeId, string element)
        {
            try
            {
                string sql = "exec " + DatabaseConfiguration.SchemaName + ".ISHCore_CreateCard @CardTypeId, @Element, @CardId OUTPUT";
                DatabaseParameters parameters = new DatabaseParameters();
                parameters.Add(DatabaseCommand.CreateParameter("@CardTypeId", cardTypeId));
                parameters.Add(DatabaseCommand.CreateParameter("@Element", element));
                // The cast means DatabaseCommand must be a DatabaseCommandSqlServer here, or an
                // InvalidCastException is raised before anything runs.
                SqlParameter outCardId = ((DatabaseCommandSqlServer)DatabaseCommand).CreateOutputParameter("@CardId", SqlDbType.Decimal, 10);
                parameters.Add(new DatabaseParameter(outCardId, false));
                DatabaseCommand.ExecuteCommand(sql, parameters, DatabaseCommentHelper.Generate());
                // The output value is filled only once ExecuteCommand returns, so it can't be read
                // earlier.
                return IshConverter.ToLong("OutCardId", ((DbParameter)outCardId).Value);
            }
            catch (SqlException ex)
            {
                // 2601 is SQL Server's duplicate key error for a unique index.
                if (ex.Number == 2601)
                {
                    LogService.Error("Creating the card failed: {0}", ex.Message);
                    throw new ObjectAlreadyExistException(ex, element);
                }
                // A bare throw keeps the original stack trace for errors that aren't mapped.
                throw;
            }
        }

        /// <summary>
        /// Executes the procedure with the card id and type element as plain input parameters;
        /// nothing is returned and no errors are mapped.
        /// </summary>
        public override void DeleteCard(long cardId, string cardTypeElement)
        {
            string sql = "exec " + DatabaseConfiguration.SchemaName + ".ISHCore_FlagForDeletion @CardId, @CardType";
            DatabaseParameters parameters = new DatabaseParameters();
            parameters.Add(DatabaseCommand.CreateParameter("@CardId", cardId));
            parameters.Add(DatabaseCommand.CreateParameter("@CardType", cardTypeElement));
            DatabaseCommand.ExecuteCommand(sql, parameters, DatabaseCommentHelper.Generate());
        }

        public override void CheckIfDeleteIsAllowed(long cardId, bool cascadeDeleteReferences)
        {
            try
            {
                string sql = "exec " + DatabaseConfiguration.SchemaName + ".ISHCore_CheckIfDeleteIsAllowed @CardId, @CascadeDeleteReferences, @ErrorMessage OUTPUT";
                DatabaseParameters parameters = new DatabaseParameters();
                parameters.Add(DatabaseCommand.CreateParameter("@CardId", cardId));
                // The procedure takes the flag as the text "Y" or "N", not as a bit.
                if (cascadeDeleteReferences)
                    parameters.Add(DatabaseCommand.CreateParameter("@CascadeDeleteReferences", "Y"));
                else
                    parameters.Add(DatabaseCommand.CreateParameter("@CascadeDeleteReferences", "N"));
                // The message output is capped at 2000 NVarChar characters.
                SqlParameter outErrorMessage = ((DatabaseCommandSqlServer)DatabaseCommand).CreateOutputParameter("@ErrorMessage", SqlDbType.NVarChar, 2000);
                parameters.Add(new DatabaseParameter(outErrorMessage, false));
                DatabaseCommand.ExecuteCommand(sql, parameters, DatabaseCommentHelper.Generate());
                // A DBNull output turns into an empty string through ToString, so it counts as no
                // error.
                string errorMessage = ((DbParameter)outErrorMessage).Value.ToString();
                if (errorMessage.Length > 0)
                    DatabaseCommand.ConvertErrorMessageToException(errorMessage);
            }
            catch (SqlException ex)
            {
                // Only the listed numbers become ObjectStillInUseException, after the message is
                // logged; any other number is rethrown as is.
                switch (ex.Number)
                {
                    case 100004:
                    case 100005:
                    case 100006:
                    case 100007:
                    case 100008:
                    case 100020:
                    case 100021:
                        LogService.Error(ex.Message);
                        throw new ObjectStillInUseException(ex);
                    default:
                        throw;
                }
            }

        }

        /// <summary>
        /// Creates a card together with its page in one procedure call and returns both new ids
        /// through out parameters.
        /// </summary>
        public override void CreateDocumentCard(long cardTypeId, string element, out long cardId, out long pageId)
        {
            // The id of the "IS_PAGE" field definition is looked up from the current project
            // configuration on each call and passed to the procedure.
            long pageField = ProjectConfiguration.Current.GetFieldDefinition("IS_PAGE").Id;
            string sql = "exec " + DatabaseConfiguration.SchemaName + ".ISHCore_CreateDocumentCard @CardTypeId, @Element, @pageField, @CardId OUTPUT, @PageId OUTPUT";
            DatabaseParameters parameters = new DatabaseParameters();
            parameters.Add(DatabaseCommand.CreateParameter("@CardTypeId", cardTypeId));
            parameters.Add(DatabaseCommand.CreateParameter("@Element", element));
            parameters.Add(DatabaseCommand.CreateParameter("@pageField", pageField));
            SqlParameter outCardId = ((DatabaseCommandSqlServer)DatabaseCommand).CreateOutputParameter("@CardId", SqlDbType.Decimal, 10);
            parameters.Add(new DatabaseParameter(outCardId, false));
            // The page id output uses size 12, while the card id output uses 10.
            SqlParameter outPageId = ((DatabaseCommandSqlServer)DatabaseCommand).CreateOutputParameter("@PageId", SqlDbType.Decimal, 12);
            parameters.Add(new DatabaseParameter(outPageId, false));
            DatabaseCommand.ExecuteCommand(sql, parameters, DatabaseCommentHelper.Generate());
            pageId = IshConverter.ToLong("PageId", ((DbParameter)outPageId).Value);
            cardId = IshConverter.ToLong("CardId", ((DbParameter)outCardId).Value);
        }

        /// <summary>
        /// Builds a parameterised insert into index_message. ExecuteReindex binds it to the
        /// CARD_ID, TIMESTAMP and ACTION columns.
        /// </summary>
        protected override StringBuilder InitializeReindexQuery()
        {
            StringBuilder commandText = new StringBuilder();
            commandText.Append("insert into " + DatabaseConfiguration.SchemaName + ".index_message(card_id, timestamp, action) ");
            commandText.AppendLine("values(@CardId, @Timestamp, @Action)");

            return commandText;
        }

        /// <summary>
        /// The connection is never opened here. SqlDataAdapter.Update opens a closed connection
        /// itself and closes it again when it is done.
        /// </summary>
        protected override void ExecuteReindex(StringBuilder commandText, DataSet reindexCards)
        {
            using (SqlConnection sqlConnection = new SqlConnection(DatabaseConfiguration.GetNormalizedConnectionString()))
            {
                // work around a well known SqlDataAdapter.Update() issue
                // see https://msdn.microsoft.com/en-us/library/ff657789.aspx#Anchor_11
                SqlDataAdapter sqlDataAdapter = new SqlDataAdapter
                {
                    InsertCommand = new SqlCommand(commandText.ToString(), sqlConnection)
                    {
                        CommandTimeout = (int)DatabaseConfiguration.CommandTimeOut.TotalSeconds,
                    }
                };
                // Each parameter takes its value from the named DataSet column for every row.
                sqlDataAdapter.InsertCommand.Parameters.Add("@CardId", SqlDbType.Decimal, 10, "CARD_ID");
                sqlDataAdapter.InsertCommand.Parameters.Add("@Timestamp", SqlDbType.Decimal, 15, "TIMESTAMP");
                sqlDataAdapter.InsertCommand.Parameters.Add("@Action", SqlDbType.NVarChar, 1, "ACTION");
                // Batching needs UpdatedRowSource set to None or OutputParameters. None also stops
                // any results from being written back into the rows.
                sqlDataAdapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;

                // All rows go in one batch: 250 rows give a single round trip of 250 inserts. With
                // 0 rows the size is 0, which means no limit, and Update has nothing to send.
                // Tables[0] must exist or this line throws.
                sqlDataAdapter.UpdateBatchSize = reindexCards.Tables[0].Rows.Count;

                // Update(DataSet) writes the table named "Table" and runs InsertCommand only for
                // rows in the Added state; Unchanged rows are skipped.
                sqlDataAdapter.Update(reindexCards);
            }
        }

        /// <summary>
        /// The value table name is concatenated into the statement; only the four values are
        /// parameters.
        /// </summary>
        protected override StringBuilder InitializeAppendCardValueQuery(string valueTable)
        {
            StringBuilder commandText = new StringBuilder();

            commandText.Append("insert into " + DatabaseConfiguration.SchemaName + "." + valueTable + "(card_id, field_id, value_seq, value) ");
            commandText.AppendLine("values(@CardId, @FieldId, @ValueSeq, @Value) ");

            return commandText;
        }

        /// <summary>
        /// Runs the append insert once for each Added row of the DataSet's "Table", all in one
        /// batch, with the same adapter setup as ExecuteReindex.
        /// </summary>
        protected override void ExecuteAppendCardValue(StringBuilder commandText, DataSet dataSet)
        {
            using (SqlConnection sqlConnection = new SqlConnection(DatabaseConfiguration.GetNormalizedConnectionString()))
            {
                // work around a well known SqlDataAdapter.Update() issue
                // see https://msdn.microsoft.com/en-us/library/ff657789.aspx#Anchor_11
                SqlDataAdapter sqlDataAdapter = new SqlDataAdapter
                {
                    InsertCommand = new SqlCommand(commandText.ToString(), sqlConnection)
                    {
                        CommandTimeout = (int)DatabaseConfiguration.CommandTimeOut.TotalSeconds,
                    }
                };
                sqlDataAdapter.InsertCommand.Parameters.Add("@CardId", SqlDbType.Decimal, 10, "CARD_ID");
                sqlDataAdapter.InsertCommand.Parameters.Add("@FieldId", SqlDbType.Decimal, 10, "FIELD_ID");
                sqlDataAdapter.InsertCommand.Parameters.Add("@ValueSeq", SqlDbType.Decimal, 10, "VALUE_SEQ");
                sqlDataAdapter.InsertCommand.Parameters.Add("@Value", SqlDbType.Decimal, 10, "VALUE");

                sqlDataAdapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;

                sqlDataAdapter.UpdateBatchSize = dataSet.Tables[0].Rows.Count;

                sqlDataAdapter.Update(dataSet);
            }
        }

        /// <summary>
        /// Builds a delete that matches card, field and the exact value, so it removes only the
        /// rows that hold that value.
        /// </summary>
        protected override StringBuilder InitializeRemoveCardValueQuery(string valueTable)
        {
            StringBuilder commandText = new StringBuilder();

            commandText.Append("delete from " + DatabaseConfiguration.SchemaName + "." + valueTable + " ");
            commandText.AppendLine("where card_id=@CardId and field_id=@FieldId and value=@Value ");

            return commandText;
        }

        /// <summary>
        /// Update executes InsertCommand for rows in the Added state, so this delete statement runs
        /// once for each such row.
        /// </summary>
        protected override void ExecuteRemoveCardValue(StringBuilder commandText, DataSet dataSet)
        {
            using (SqlConnection sqlConnection = new SqlConnection(DatabaseConfiguration.GetNormalizedConnectionString()))
            {
                // work around a well known SqlDataAdapter.Update() issue
                // see https://msdn.microsoft.com/en-us/library/ff657789.aspx#Anchor_11
                SqlDataAdapter sqlDataAdapter = new SqlDataAdapter
                {
                    InsertCommand = new SqlCommand(commandText.ToString(), sqlConnection)
                    {
                        CommandTimeout = (int)DatabaseConfiguration.CommandTimeOut.TotalSeconds,
                    }
                };
                sqlDataAdapter.InsertCommand.Parameters.Add("@CardId", SqlDbType.Decimal, 10, "CARD_ID");
                sqlDataAdapter.InsertCommand.Parameters.Add("@FieldId", SqlDbType.Decimal, 10, "FIELD_ID");
                sqlDataAdapter.InsertCommand.Parameters.Add("@Value", SqlDbType.Decimal, 10, "VALUE");
                sqlDataAdapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;

                sqlDataAdapter.UpdateBatchSize = dataSet.Tables[0].Rows.Count;

                sqlDataAdapter.Update(dataSet);
            }
        }

        /// <summary>
        /// Removes every value of one field on one card from the given table, at once, through
        /// DatabaseCommand rather than the adapter.
        /// </summary>
        protected override void DeleteFieldValues(long cardId, long fieldId, string valueTable)
        {
            string sql = "delete from " + DatabaseConfiguration.SchemaName + "." + valueTable + " " +
                "where card_id = @CardId and field_id = @FieldId ";
            DatabaseParameters parameters = new DatabaseParameters();
            parameters.Add(DatabaseCommand.CreateParameter("@CardId", cardId));
            parameters.Add(DatabaseCommand.CreateParameter("@FieldId", fieldId));
            DatabaseCommand.ExecuteCommand(sql, parameters, DatabaseCommentHelper.Generate());
        }

        /// <summary>
        /// Plain text values are written as NVarChar with a rootword column and no language column.
        /// </summary>
        protected override void InsertFieldValues(TextUpdateItems updateItems)
        {
            this.ExecuteInsertFieldValues(updateItems, "System.String", "rootword", null, SqlDbType.NVarChar, BaseCoreData.MaximumInStringColumn);
        }

        /// <summary>
        /// Multilingual text uses the same text settings and adds the lng_id variant of the
        /// statement.
        /// </summary>
        protected override void InsertFieldValues(MLTextUpdateItems updateItems)
        {
            this.ExecuteInsertFieldValues(updateItems, "System.String", "rootword", "lng_id", SqlDbType.NVarChar, BaseCoreData.MaximumInStringColumn);
        }

        /// <summary>
        /// Card references are long values written as Decimal of the default decimal length.
        /// </summary>
        protected override void InsertFieldValues(CardUpdateItems updateItems)
        {
            this.ExecuteInsertFieldValues(updateItems, "System.Int64", null, null, SqlDbType.Decimal, (int)BaseCoreData.DefaultDecimalLength);
        }

        /// <summary>
        /// List-of-values entries are long ids, written the same way as card references.
        /// </summary>
        protected override void InsertFieldValues(LovUpdateItems updateItems)
        {
            this.ExecuteInsertFieldValues(updateItems, "System.Int64", null, null, SqlDbType.Decimal, (int)BaseCoreData.DefaultDecimalLength);
        }

        /// <summary>
        /// Dates take their own path, which converts them to UTC and stores a kind marker.
        /// </summary>
        protected override void InsertFieldValues(DateUpdateItems updateItems)
        {
            this.ExecuteInsertDateFieldValues(updateItems);
        }

        /// <summary>
        /// Numbers are decimal values sized by MaximumSizeNumberValue.
        /// </summary>
        protected override void InsertFieldValues(NumberUpdateItems updateItems)
        {
            this.ExecuteInsertFieldValues(updateItems, "System.Decimal", null, null, SqlDbType.Decimal, (int)BaseCoreData.MaximumSizeNumberValue);
        }

        private void ExecuteInsertFieldValues<T, TU>(
            UpdateItems<T, TU> updateItems,
            string valueColumnType, string rootwordColumn, string lngColumn,
            SqlDbType dbType, int size) where T : UpdateItem<TU>
        {
            int batchSize = this.DatabaseConfiguration.UpdateBatchSize;

            // The base helper receives the configured UpdateBatchSize, returns the total record
            // count and hands back the records as a list of batches.
            int totalItems = DivideListInFieldValueRecordBatches(updateItems, batchSize, out List<List<FieldValueRecord<TU>>> batchedValues);

            // With no records, no connection is opened and nothing is logged.
            if (totalItems > 0)
            {
                string table = updateItems.ValueTable;
                string commandText;

                // The chosen statement must match the columns added to each DataTable below;
                // ROOTWORD exists only when rootwordColumn is set.
                if (!string.IsNullOrEmpty(rootwordColumn))
                {
                    if (!string.IsNullOrEmpty(lngColumn))
                    {
                        // lng_id is written as the literal 1, not taken from a parameter.
                        commandText = "insert into " + table + "(card_id, field_id, value_seq, value, rootword, lng_id) values(@CardId, @FieldId, @ValueSeq, @Value, @Rootword, 1)";
                    }
                    else
                    {
                        commandText = "insert into " + table + "(card_id, field_id, value_seq, value, rootword) values(@CardId, @FieldId, @ValueSeq, @Value, @Rootword)";
                    }
                }
                else
                {
                    commandText = "insert into " + table + "(card_id, field_id, value_seq, value) values(@CardId, @FieldId, @ValueSeq, @Value)";
                }

                LogService.Trace("Inserting {0} records in {1}", totalItems, table);
                // One connection serves every batch. Because it is opened explicitly, the adapter
                // leaves it open between Update calls, and the finally block closes it even when a
                // batch fails.
                using (SqlConnection sqlConnection = new SqlConnection(DatabaseConfiguration.GetNormalizedConnectionString()))
                {
                    try
                    {
                        sqlConnection.Open();

                        foreach (var batch in batchedValues)
                        {
                            // The table must be named "Table", because Update(DataSet) writes the
                            // default source table of that name. A new table is built for each
                            // batch.
                            DataTable dataTable = new DataTable("Table");
                            dataTable.Columns.Add(DatabaseCommand.CreateColumn("CARD_ID", "System.Int64"));
                            dataTable.Columns.Add(DatabaseCommand.CreateColumn("FIELD_ID", "System.Int64"));
                            dataTable.Columns.Add(DatabaseCommand.CreateColumn("VALUE_SEQ", "System.Int64"));
                            dataTable.Columns.Add(DatabaseCommand.CreateColumn("VALUE", valueColumnType));
                            if (!string.IsNullOrEmpty(rootwordColumn))
                            {
                                dataTable.Columns.Add(DatabaseCommand.CreateColumn("ROOTWORD", "System.String"));
                            }
                            DataSet dataSet = new DataSet();
                            dataSet.Tables.Add(dataTable);

                            foreach (FieldValueRecord<TU> value in batch)
                            {
                                // NewRow followed by Rows.Add leaves the row in the Added state,
                                // which is what makes Update run the insert for it.
                                DataRow row = dataSet.Tables[0].NewRow();
                                row["CARD_ID"] = value.CardId;
                                row["FIELD_ID"] = value.Field.Id;
                                row["VALUE_SEQ"] = value.ValueSeq;
                                row["VALUE"] = value.Value;

                                if (!string.IsNullOrEmpty(rootwordColumn))
                                {
                                    // The rootword is derived from the value's string form through
                                    // IshConverter.ToRootword.
                                    row["ROOTWORD"] = IshConverter.ToRootword(value.Value.ToString());
                                }
                                dataSet.Tables[0].Rows.Add(row);
                            }

                            // Each batch is sent with its own Update call, so a failure partway
                            // through leaves earlier batches already written.
                            ExecuteInsertFieldValues(sqlConnection, commandText, dataSet, rootwordColumn, dbType, size);
                        }
                    }
                    finally
                    {
                        sqlConnection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Date variant of the batch writer. It uses a fixed statement with a dateTimeKind column
        /// and no rootword.
        /// </summary>
        private void ExecuteInsertDateFieldValues(DateUpdateItems updateItems)
        {
            int batchSize = this.DatabaseConfiguration.UpdateBatchSize;

            int totalItems = this.DivideListInFieldValueRecordBatches(updateItems, batchSize, out List<List<FieldValueRecord<DateTime>>> batchedValues);

            if (totalItems > 0)
            {
                string table = updateItems.ValueTable;
                string commandText;

                commandText = "insert into " + table + "(card_id, field_id, value_seq, value, dateTimeKind) values(@CardId, @FieldId, @ValueSeq, @Value, @DateTimeKind)";

                LogService.Trace("Inserting {0} records in {1}", totalItems, table);
                using (SqlConnection sqlConnection = new SqlConnection(DatabaseConfiguration.GetNormalizedConnectionString()))
                {
                    try
                    {
                        sqlConnection.Open();

                        foreach (var batch in batchedValues)
                        {
                            DataTable dataTable = new DataTable("Table");
                            dataTable.Columns.Add(DatabaseCommand.CreateColumn("CARD_ID", "System.Int64"));
                            dataTable.Columns.Add(DatabaseCommand.CreateColumn("FIELD_ID", "System.Int64"));
                            dataTable.Columns.Add(DatabaseCommand.CreateColumn("VALUE_SEQ", "System.Int64"));
                            dataTable.Columns.Add(DatabaseCommand.CreateColumn("VALUE", "System.DateTime"));
                            dataTable.Columns.Add(DatabaseCommand.CreateColumn("DATETIMEKIND", "System.String"));
                            DataSet dataSet = new DataSet();
                            dataSet.Tables.Add(dataTable);

                            foreach (var value in batch)
                            {
                                DataRow row = dataSet.Tables[0].NewRow();
                                row["CARD_ID"] = value.CardId;
                                row["FIELD_ID"] = value.Field.Id;
                                row["VALUE_SEQ"] = value.ValueSeq;
                                // ToUniversalTime leaves a Utc value as it is and converts Local
                                // or Unspecified values using the machine's offset. For example,
                                // 10:00 local at UTC+2 is stored as 08:00, with DATETIMEKIND set
                                // to "UTC".
                                row["VALUE"] = value.Value.ToUniversalTime();
                                row["DATETIMEKIND"] = "UTC";

                                dataSet.Tables[0].Rows.Add(row);
                            }

                            // dateField true adds the @DateTimeKind parameter; the null rootword
                            // column means no @Rootword is added.
                            ExecuteInsertFieldValues(sqlConnection, commandText, dataSet, null, SqlDbType.DateTime, (int)BaseCoreData.MaximumSizeDateValue, true);
                        }
                    }
                    finally
                    {
                        sqlConnection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Shared adapter helper. It runs commandText once for each Added row of the first table on
        /// the caller's connection and leaves opening and closing that connection to the caller.
        /// </summary>
        private void ExecuteInsertFieldValues(SqlConnection sqlConnection, string commandText, DataSet parameters, string rootwordColumn, SqlDbType dbType, int size, bool dateField = false)
        {
            int rowCount = 0;

            // A DataSet with no tables, or with an empty first table, returns without building a
            // command.
            if (parameters.Tables.Count > 0)
            {
                rowCount = parameters.Tables[0].Rows.Count;
            }

            if (rowCount == 0)
            {
                return;
            }

            try
            {
                // work around a well known SqlDataAdapter.Update() issue
                // see https://msdn.microsoft.com/en-us/library/ff657789.aspx#Anchor_11
                var sqlDataAdapter = new SqlDataAdapter
                {
                    InsertCommand = new SqlCommand(commandText, sqlConnection)
                    {
                        CommandTimeout = (int)DatabaseConfiguration.CommandTimeOut.TotalSeconds,
                    }
                };
                // SQL Server binds these parameters by name, so the order they are added in
                // doesn't have to follow the statement.
                sqlDataAdapter.InsertCommand.Parameters.Add("@CardId", SqlDbType.Decimal, 10, "CARD_ID");
                sqlDataAdapter.InsertCommand.Parameters.Add("@FieldId", SqlDbType.Decimal, 10, "FIELD_ID");
                // The value parameter's type and size come from the caller, so the same helper
                // serves text, id, number and date values.
                sqlDataAdapter.InsertCommand.Parameters.Add("@Value", dbType, size, "VALUE");

                // @DateTimeKind holds up to 5 characters, enough for "UTC".
                if (dateField)
                    sqlDataAdapter.InsertCommand.Parameters.Add("@DateTimeKind", SqlDbType.NVarChar, 5, "DATETIMEKIND");

                // @Rootword is added only for statements that reference it.
                if (!string.IsNullOrEmpty(rootwordColumn))
                {
                    sqlDataAdapter.InsertCommand.Parameters.Add("@Rootword", SqlDbType.NVarChar, BaseCoreData.MaximumInRootword, "ROOTWORD");
                }
                sqlDataAdapter.InsertCommand.Parameters.Add("@ValueSeq", SqlDbType.Decimal, 10, "VALUE_SEQ");
                sqlDataAdapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;

                // One batch of every row; rowCount is at least 1 at this point.
                sqlDataAdapter.UpdateBatchSize = rowCount;

                try
                {
                    sqlDataAdapter.Update(parameters);
                }
                finally
                {
                    // Clears the parameters and detaches the command from the caller's connection
                    // whether or not Update succeeded.
                    sqlDataAdapter.InsertCommand.Parameters.Clear();
                    sqlDataAdapter.InsertCommand.Connection = null;
                }

            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);//one reason exceptions are thrown at inner ExecuteNonQuery and no logging is found
                // Logs the statement text and only the row count, not the row values, and then
                // rethrows with the original stack.
                LogService.ErrorVariables("commandText", commandText);
                LogService.ErrorVariables("parameters", rowCount);
                throw;
            }
        }
    }
}
