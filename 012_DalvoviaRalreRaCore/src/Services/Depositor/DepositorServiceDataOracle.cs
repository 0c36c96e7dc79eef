/*
 * Stores and changes cards and their field values in an Oracle database, as the Oracle-specific
 * subclass of DepositorServiceData. Card creation, deletion flagging and the delete check call
 * stored procedures through the shared DatabaseCommand, and some Oracle error numbers are turned
 * into domain exceptions. Field values are written with ODP.NET array binding: each batch of
 * records becomes column arrays, and one insert statement runs once per batch on a connection
 * opened for the whole call. The reindex and card-value methods come in pairs: an Initialize
 * method returns statement text whose placeholders match the parameter names its Execute
 * counterpart binds to DataSet columns before an OracleDataAdapter applies the rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Containers;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base;

namespace Dalvovia.RalreRa.Core.Services.Depositor
{
    internal class DepositorServiceDataOracle : DepositorServiceData
    {

        #region Card - Create/Delete
        /// <summary>
        /// Calls the ISHCore.CreateCard stored procedure and returns the new card id, which comes
        /// back in a return parameter rather than an output parameter.
        /// </summary>
        public override long CreateCard(long cardTypeId, string element)
        {
            try
            {
                string spname = "ISHCore.CreateCard";
                DatabaseParameters databaseParameters = new DatabaseParameters();
                // The return parameter has to be added before the input parameters and kept in a
                // local variable, because its Value is read directly after the call.
                OracleParameter parReturn = ((DatabaseCommandOracle)this.DatabaseCommand).CreateReturnParameter("CardId", OracleDbType.Decimal, 10);
                databaseParameters.Add(new DatabaseParameter(parReturn));
                databaseParameters.Add(DatabaseCommand.CreateParameter("VCardTypeId", cardTypeId));
                databaseParameters.Add(DatabaseCommand.CreateParameter("VElement", element));
                DatabaseCommand.ExecuteCommand(spname, databaseParameters, CommandType.StoredProcedure, DatabaseCommentHelper.Generate());
                // The provider delivers the returned number as an OracleDecimal, so it is unboxed
                // as that type and then converted to long.
                return ((OracleDecimal)parReturn.Value).ToInt64();
            }
            catch (OracleException ex)
            {
                // Only Oracle error number 1 becomes an ObjectAlreadyExistException carrying the
                // element name. Every other OracleException is rethrown with a bare throw, so its
                // original stack trace is kept.
                if (ex.Number == 1)
                {
                    LogService.Error("Creating the card failed: {0}", ex.Message);
                    throw new ObjectAlreadyExistException(ex, element);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Does not remove rows itself. It passes the card id and card type element to
        /// ISHCore.FlagForDeletion and leaves the actual removal to that procedure.
        /// </summary>
        public override void DeleteCard(long cardId, string cardTypeElement)
        {
            DatabaseParameters parameters = new DatabaseParameters();
            parameters.Add(DatabaseCommand.CreateParameter("VCardId", cardId));
            parameters.Add(DatabaseCommand.CreateParameter("VCardType", cardTypeElement));
            DatabaseCommand.ExecuteCommand("ISHCore.FlagForDeletion", parameters, CommandType.StoredProcedure, DatabaseCommentHelper.Generate());
        }

        /// <summary>
        /// Returns normally when ISHCore.CheckIfDeleteIsAllowed raises nothing. Every refusal
        /// reaches the caller as an exception, and the cases that mean the card is still referenced
        /// are normalised to ObjectStillInUseException.
        /// </summary>
        public override void CheckIfDeleteIsAllowed(long cardId, bool cascadeDeleteReferences)
        {
            try
            {
                DatabaseParameters databaseParameters = new DatabaseParameters();
                databaseParameters.Add(DatabaseCommand.CreateParameter("vCardId", cardId));
                // The procedure takes the cascade option as a one-character "Y"/"N" string, not as
                // a boolean.
                if (cascadeDeleteReferences)
                {
                    databaseParameters.Add(DatabaseCommand.CreateParameter("vCascadeDeleteReferences", "Y"));
                }
                else
                {
                    databaseParameters.Add(DatabaseCommand.CreateParameter("vCascadeDeleteReferences", "N"));
                }
                DatabaseCommand.ExecuteCommand("ISHCore.CheckIfDeleteIsAllowed", databaseParameters, CommandType.StoredProcedure, DatabaseCommentHelper.Generate());
            }
            catch (OracleException ex)
            {
                // Oracle error numbers 2292, 20002 and 20003 are logged and rethrown as
                // ObjectStillInUseException, with the OracleException as its cause. Any other
                // Oracle error passes through unchanged.
                if (ex.Number == 2292 || ex.Number == 20002 || ex.Number == 20003)
                {
                    LogService.Error(ex.Message);
                    throw new ObjectStillInUseException(ex);
                }
                else
                {
                    throw;
                }
            }
            catch (ConfigurationException configurationException)
            {
                // The same refusal can also arrive as a ConfigurationException. The two constraint
                // resource ids, each offset by 2, map straight to ObjectStillInUseException.
                switch (configurationException.ResourceId)
                {
                    case ExceptionConstants.ResourceIds.ConstraintsCI_FK_CARD + 2:
                    case ExceptionConstants.ResourceIds.ConstraintsFI_FK_CARD_FIELD + 2:
                        throw new ObjectStillInUseException(configurationException);
                    // A field-definition-not-found failure only counts as "still in use" when its
                    // inner exception is an OracleException with number 20001. Any other inner
                    // exception, including none, rethrows the ConfigurationException as it is.
                    case ExceptionConstants.ResourceIds.ConfigFieldDefinitionNotFoundFailure:
                        if (configurationException.InnerException != null)
                        {
                            if (configurationException.InnerException is OracleException oracleException)
                            {
                                if (oracleException.Number == 20001)
                                {
                                    throw new ObjectStillInUseException(configurationException);
                                }
                            }
                        }
                        throw;
                    default:
                        throw;
                }
            }
        }

        /// <summary>
        /// Creates a card together with its page in one call to ISHCore.CreateDocumentCard, and
        /// returns both new ids through out parameters.
        /// </summary>
        public override void CreateDocumentCard(long cardTypeId, string element, out long cardId, out long pageId)
        {
            // The id of the IS_PAGE field definition is looked up in the current project
            // configuration before any parameter is built and is sent to the procedure as
            // pageField. A lookup failure therefore stops the call before the database is touched.
            long isPageFieldId = ProjectConfiguration.Current.GetFieldDefinition("IS_PAGE").Id;
            DatabaseParameters databaseParameters = new DatabaseParameters();
            databaseParameters.Add(DatabaseCommand.CreateParameter("CardTypeId", cardTypeId));
            databaseParameters.Add(DatabaseCommand.CreateParameter("Element", element));
            databaseParameters.Add(DatabaseCommand.CreateParameter("pageField", isPageFieldId));

            // Card id and page id are output parameters with different precisions, 10 and 12
            // digits. Both are kept in locals so their values can be read after execution.
            OracleParameter parCardId = ((DatabaseCommandOracle)this.DatabaseCommand).CreateOutputParameter("CardId", OracleDbType.Decimal, 10);
            databaseParameters.Add(new DatabaseParameter(parCardId, false));

            OracleParameter parPageId = ((DatabaseCommandOracle)this.DatabaseCommand).CreateOutputParameter("PageId", OracleDbType.Decimal, 12);
            databaseParameters.Add(new DatabaseParameter(parPageId, false));

            DatabaseCommand.ExecuteCommand("ISHCore.CreateDocumentCard", databaseParameters, CommandType.StoredProcedure, DatabaseCommentHelper.Generate());

            // Both out values are assigned only after the procedure succeeds. If ExecuteCommand
            // throws, the method leaves through the exception and neither id is set.
            pageId = ((OracleDecimal)parPageId.Value).ToInt64();
            cardId = ((OracleDecimal)parCardId.Value).ToInt64();
        }

        #endregion

        #region Reindex

        /// <summary>
        /// Returns the parameterised insert into index_message, whose :CardId, :Timestamp and
        /// :Action placeholders are the names ExecuteReindex binds.
        /// </summary>
        protected override StringBuilder InitializeReindexQuery()
        {
            StringBuilder commandText = new StringBuilder();
            commandText.Append("insert into index_message(card_id, timestamp, action) ");
            commandText.AppendLine("values(:CardId, :Timestamp, :Action)");
            return commandText;
        }

        /// <summary>
        /// Writes every row of the first table in reindexCards into index_message through an
        /// OracleDataAdapter. The adapter opens and closes the connection itself because the
        /// connection is still closed when Update is called.
        /// </summary>
        protected override void ExecuteReindex(StringBuilder commandText, DataSet reindexCards)
        {
            using (OracleConnection dataConnection = new OracleConnection(DatabaseConfiguration.GetNormalizedConnectionString()))
            {
                OracleDataAdapter dataAdapter = new OracleDataAdapter();
                // The adapter runs its InsertCommand for each row in the Added state. Each
                // placeholder is bound to the DataTable column named in the fourth argument, for
                // example :Timestamp to TIMESTAMP.
                dataAdapter.InsertCommand = new OracleCommand(commandText.ToString(), dataConnection);
                // The configured timeout is a TimeSpan, so it is cut to whole seconds for
                // CommandTimeout. For example, 90.7 seconds becomes 90.
                dataAdapter.InsertCommand.CommandTimeout = (int)DatabaseConfiguration.CommandTimeOut.TotalSeconds;
                dataAdapter.InsertCommand.Parameters.Add("CardId", OracleDbType.Decimal, 10, "CARD_ID");
                dataAdapter.InsertCommand.Parameters.Add("Timestamp", OracleDbType.Decimal, 15, "TIMESTAMP");
                dataAdapter.InsertCommand.Parameters.Add("Action", OracleDbType.NVarchar2, 1, "ACTION");
                // UpdateRowSource.None keeps the adapter from copying anything from the insert
                // back into the DataRows.
                dataAdapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;
                // The batch size equals the row count, so the rows are sent together rather than
                // one round trip per row.
                dataAdapter.UpdateBatchSize = reindexCards.Tables[0].Rows.Count;
                dataAdapter.Update(reindexCards);
            }
        }

        #endregion

        #region FieldValue

        /// <summary>
        /// Deletes every stored value of one field on one card from the given value table. The card
        /// and field ids are bound parameters, and only the table name is placed into the SQL text.
        /// </summary>
        protected override void DeleteFieldValues(long cardId, long fieldId, string valueTable)
        {
            String deleteFieldValueQuery = "delete from " + valueTable + " where card_id = :CardId and field_id = :FieldId ";
            DatabaseParameters parameters = new DatabaseParameters();
            parameters.Add(DatabaseCommand.CreateParameter("CardId", cardId));
            parameters.Add(DatabaseCommand.CreateParameter("FieldId", fieldId));
            DatabaseCommand.ExecuteCommand(deleteFieldValueQuery, parameters, DatabaseCommentHelper.Generate());
        }

        /// <summary>
        /// Plain text values are inserted together with a rootword computed from each value.
        /// </summary>
        protected override void InsertFieldValues(TextUpdateItems updateItems)
        {
            ExecuteInsertFieldValues<Helpers.TextUpdateItem, string>(updateItems, "rootword", null, OracleDbType.NVarchar2, BaseCoreData.MaximumInStringColumn);
        }

        protected override void InsertFieldValues(MLTextUpdateItems updateItems)
        {
            // Multilingual text also fills rootword. Because a lng_id column name is passed, the
            // helper picks the statement form that also writes lng_id.
            ExecuteInsertFieldValues<Helpers.MLTextUpdateItem, string>(updateItems, "rootword", "lng_id", OracleDbType.NVarchar2, BaseCoreData.MaximumInStringColumn);
        }

        protected override void InsertFieldValues(CardUpdateItems updateItems)
        {
            // Card references and list-of-values entries, below, are stored as long ids, bound as
            // Oracle Decimal with the default decimal length. No rootword is written for them.
            ExecuteInsertFieldValues<Helpers.CardUpdateItem, long>(updateItems, null, null, OracleDbType.Decimal, BaseCoreData.DefaultDecimalLength);
        }

        protected override void InsertFieldValues(LovUpdateItems updateItems)
        {
            ExecuteInsertFieldValues<Helpers.LovUpdateItem, long>(updateItems, null, null, OracleDbType.Decimal, BaseCoreData.DefaultDecimalLength);
        }

        protected override void InsertFieldValues(DateUpdateItems updateItems)
        {
            // Dates take a separate path because they are converted to UTC and need an extra
            // DateTimeKind column.
            ExecuteInsertDateFieldValues(updateItems);
        }
        
        protected override void InsertFieldValues(NumberUpdateItems updateItems)
        {
            // Numbers are bound as Decimal with the size reserved for number values, not the
            // default decimal length used for ids.
            ExecuteInsertFieldValues<Helpers.NumberUpdateItem, decimal>(updateItems, null, null, OracleDbType.Decimal, BaseCoreData.MaximumSizeNumberValue);
        }

        #region Helper functions
        /// <summary>
        /// This method contains a lot of optimizations towards Oracle array insert/update (single insert/update statement in presearch table, up to 1000 rows), keep this in mind when changing things (code.rev.recall.rationale)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TU"></typeparam>
        /// <param name="updateItems"></param>
        /// <param name="rootwordColumn"></param>
        /// <param name="lngColumn"></param>
        /// <param name="dbType"></param>
        /// <param name="size"></param>
        private void ExecuteInsertFieldValues<T, TU>(UpdateItems<T, TU> updateItems, string rootwordColumn, string lngColumn, OracleDbType dbType, int size) where T : UpdateItem<TU>
        {
            int arrayOracleBindSize = 1000; // This value corresponds with the Oracle.DataAccess.Client.OraOptions.ArrayBindMaxSize value, which is the upper row block limit (0-step), which is then horizontally devided in 9 partitions/hashes (60720 seems to be the MAX)

            List<List<FieldValueRecord<TU>>> recordBunches;
            // The returned count decides whether anything is done at all. When it is 0 or less,
            // the method returns without building a statement or opening a connection.
            int rowsInValue = DivideListInFieldValueRecordBatches(updateItems, arrayOracleBindSize, out recordBunches);
            if (rowsInValue > 0)
            {
                string valueTable = updateItems.ValueTable;
                string commandText;
                // A non-empty rootword column name adds the Rootword placeholder to the statement.
                // The language column name only chooses the statement variant; its text is not
                // used in the SQL.
                if (!string.IsNullOrEmpty(rootwordColumn))
                {
                    if (!string.IsNullOrEmpty(lngColumn))
                    {
                        commandText = "insert into " + valueTable + "(card_id, field_id, value_seq, value, rootword, lng_id) values(:CardId, :FieldId, :ValueSeq, :Value, :Rootword,1)";
                    }
                    else
                    {
                        commandText = "insert into " + valueTable + "(card_id, field_id, value_seq, value, rootword) values(:CardId, :FieldId, :ValueSeq, :Value, :Rootword)";
                    }
                }
                else
                {
                    commandText = "insert into " + valueTable + "(card_id, field_id, value_seq, value) values(:CardId, :FieldId, :ValueSeq, :Value)";
                }
                
                // rowsInValue is logged before any insert runs, and totalRecordsInserted is logged
                // afterwards. This lets the two trace lines be compared after a partial failure.
                LogService.Trace("Inserting {0} records in {1}", rowsInValue, valueTable);
                // One connection is opened for all batches. The outer finally closes it even when
                // a batch throws, and any rows inserted by earlier batches stay in place.
                using (OracleConnection connection = new OracleConnection(DatabaseConfiguration.GetNormalizedConnectionString()))
                {
                    try
                    {
                        connection.Open();
                        int totalRecordsInserted = 0;

                        foreach (var recordBunch in recordBunches)
                        {
                            // With array binding, each parameter takes an array with one element
                            // per row, so the batch is split into parallel column arrays. Index i
                            // of every array belongs to the same record.
                            var cardIds = recordBunch.Select(x => x.CardId).ToArray();
                            var fieldIds = recordBunch.Select(x => x.Field.Id).ToArray();
                            var valueSeqs = recordBunch.Select(x => x.ValueSeq).ToArray();

                            using (OracleCommand command = new OracleCommand(commandText, connection))
                            {
                                command.CommandType = CommandType.Text;
                                command.CommandTimeout = (int)DatabaseConfiguration.CommandTimeOut.TotalSeconds;
                                // ODP.NET binds by position by default. Binding by name matches
                                // each parameter to its :placeholder whatever order the parameters
                                // are added in.
                                command.BindByName = true;
                                // ArrayBindCount tells the provider how many rows the arrays hold.
                                // It must equal the length of every array bound below, so one
                                // ExecuteNonQuery inserts the whole batch.
                                command.ArrayBindCount = recordBunch.Count;
                                //Convert value to array
                                TU[] valueArray = recordBunch.Select(x => x.Value).ToArray();

                                // The fourth argument of Add only names a source column. Here the
                                // Value is set directly, so the array is what gets bound.
                                command.Parameters.Add("CardId", OracleDbType.Decimal, 10, "CARD_ID").Value = cardIds;
                                command.Parameters.Add("FieldId", OracleDbType.Decimal, 10, "FIELD_ID").Value = fieldIds;
                                command.Parameters.Add("ValueSeq", OracleDbType.Decimal, 10, "VALUE_SEQ").Value = valueSeqs;
                                // The value array uses the type and size chosen by the
                                // InsertFieldValues overload, for example NVarchar2 for text or
                                // Decimal for numbers.
                                command.Parameters.Add("Value", dbType, size, "VALUE").Value = valueArray;

                                if (!string.IsNullOrEmpty(rootwordColumn))
                                {
                                    // Rootwords are computed per record from the value's string
                                    // form, in the same order as the other arrays, so each
                                    // rootword lines up with its value.
                                    command.Parameters.Add("Rootword", OracleDbType.NVarchar2, BaseCoreData.MaximumInRootword, rootwordColumn).Value = recordBunch.Select(x => IshConverter.ToRootword(x.Value.ToString())).ToArray();
                                }
                                try
                                {
                                    // For an array-bound insert, ExecuteNonQuery returns the rows
                                    // affected by the whole batch. If the batches come back as
                                    // 1000, 1000 and 500 records, the running total ends at 2500.
                                    totalRecordsInserted += command.ExecuteNonQuery();
                                }
                                catch (OracleException ex)
                                {
                                    LogService.Error("ExecuteInsertFieldValues failed with: {0}", ex);
                                    LogService.ErrorVariables("commandText", commandText);
                                    LogService.ErrorVariables("count", recordBunch.Count);
                                    throw;
                                }
                                finally
                                {
                                    // The command's parameters and connection are detached before
                                    // the command is disposed at the end of the using block. The
                                    // shared connection stays open for the next batch.
                                    command.Parameters.Clear();
                                    command.Connection = null;
                                }
                            }
                        }
                        LogService.Trace("{0} records inserted for {1}", totalRecordsInserted, valueTable);
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
        }


        /// <summary>
        /// Works like ExecuteInsertFieldValues, but for date values. It always uses a fixed
        /// statement that also fills a DateTimeKind column.
        /// </summary>
        private void ExecuteInsertDateFieldValues(DateUpdateItems updateItems)
        {
            int arrayOracleBindSize = 1000; // This value corresponds with the Oracle.DataAccess.Client.OraOptions.ArrayBindMaxSize value, which is the upper row block limit (0-step), which is then horizontally devided in 9 partitions/hashes (60720 seems to be the MAX)

            List<List<FieldValueRecord<DateTime>>> recordBunches;
            // The same batching helper and the same 1000 limit are used, but with DateTime as the
            // value type.
            int rowsInValue = DivideListInFieldValueRecordBatches(updateItems, arrayOracleBindSize, out recordBunches);
            if (rowsInValue > 0)
            {
                string valueTable = updateItems.ValueTable;
                string commandText = "insert into " + valueTable + "(card_id, field_id, value_seq, value, dateTimeKind) values(:CardId, :FieldId, :ValueSeq, :Value, :DateTimeKind)";
                
                LogService.Trace("Inserting {0} records in {1}", rowsInValue, valueTable);
                using (OracleConnection connection = new OracleConnection(DatabaseConfiguration.GetNormalizedConnectionString()))
                {
                    try
                    {
                        connection.Open();
                        int totalRowsInserted = 0;

                        foreach (var recordBunch in recordBunches)
                        {
                            var cardIds = recordBunch.Select(x => x.CardId).ToArray();
                            var fieldIds = recordBunch.Select(x => x.Field.Id).ToArray();
                            var valueSeqs = recordBunch.Select(x => x.ValueSeq).ToArray();
                            // ToUniversalTime converts Local and Unspecified values from the
                            // machine's time zone and leaves Utc values as they are. For example,
                            // 10:00 local at UTC+2 is stored as 08:00.
                            var values = recordBunch.Select(x => x.Value.ToUniversalTime()).ToArray();

                            using (OracleCommand command = new OracleCommand(commandText, connection))
                            {
                                command.CommandType = CommandType.Text;
                                command.CommandTimeout = (int) DatabaseConfiguration.CommandTimeOut.TotalSeconds;
                                command.BindByName = true;
                                // Every array bound here, including the generated DateTimeKind
                                // array, has exactly recordBunch.Count elements to match
                                // ArrayBindCount.
                                command.ArrayBindCount = recordBunch.Count;

                                command.Parameters.Add("CardId", OracleDbType.Decimal, 10, "CARD_ID").Value = cardIds;
                                command.Parameters.Add("FieldId", OracleDbType.Decimal, 10, "FIELD_ID").Value = fieldIds;
                                command.Parameters.Add("ValueSeq", OracleDbType.Decimal, 10, "VALUE_SEQ").Value = valueSeqs;

                                // The already converted UTC values are bound as Oracle Date, using
                                // the configured date size.
                                command.Parameters.Add("Value", OracleDbType.Date, (int) BaseCoreData.MaximumSizeDateValue, "VALUE").Value = values;

                                // As an extra safeguard of 'TIMESTAMP WITH LOCAL TIME ZONE' we do insert the DateTimeKind column with "UTC", make sure you call DateTime.ToUniversalTime before of insert/update columns
                                command.Parameters.Add("DateTimeKind", OracleDbType.NVarchar2, 5, "DATETIMEKIND").Value = values.Select(a => "UTC").ToArray();
                                try
                                {
                                    // Batch results are added to the running total, which is
                                    // logged once all batches have run.
                                    totalRowsInserted = command.ExecuteNonQuery() + totalRowsInserted;
                                }
                                catch (OracleException ex)
                                {
                                    LogService.Error("ExecuteInsertDateFieldValues failed with: {0}", ex);
                                    LogService.ErrorVariables("commandText", commandText);
                                    LogService.ErrorVariables("count", recordBunch.Count);
                                    throw;
                                }
                                finally
                                {
                                    // Parameters and connection are released as in the generic
                                    // helper, so the open connection can be reused for the next
                                    // batch.
                                    command.Parameters.Clear();
                                    command.Connection = null;
                                }
                            }
                        }
                        LogService.Trace("{0} records inserted for {1}", totalRowsInserted, valueTable);
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
        }
        #endregion
        #endregion

        #region CardValue - Add/Remove

        /// <summary>
        /// Builds the insert used to append values to the given table. Its four placeholders match
        /// the parameters ExecuteAppendCardValue binds.
        /// </summary>
        protected override StringBuilder InitializeAppendCardValueQuery(string valueTable)
        {
            StringBuilder commandText = new StringBuilder();
            commandText.Append("insert into " + valueTable + "(card_id, field_id, value_seq, value) ");
            commandText.AppendLine("values(:CardId, :FieldId, :ValueSeq, :Value) ");
            return commandText;
        }

        /// <summary>
        /// Applies every Added row of the first DataTable through the adapter's InsertCommand.
        /// Column names must match CARD_ID, FIELD_ID, VALUE_SEQ and VALUE.
        /// </summary>
        protected override void ExecuteAppendCardValue(StringBuilder commandText, DataSet dataSet)
        {
            using (OracleConnection dataConnection = new OracleConnection(DatabaseConfiguration.GetNormalizedConnectionString()))
            {
                OracleDataAdapter dataAdapter = new OracleDataAdapter();
                dataAdapter.InsertCommand = new OracleCommand(commandText.ToString(), dataConnection);
                dataAdapter.InsertCommand.CommandTimeout = (int)DatabaseConfiguration.CommandTimeOut.TotalSeconds;
                dataAdapter.InsertCommand.Parameters.Add("CardId", OracleDbType.Decimal, 10, "CARD_ID");
                dataAdapter.InsertCommand.Parameters.Add("FieldId", OracleDbType.Decimal, 10, "FIELD_ID");
                dataAdapter.InsertCommand.Parameters.Add("ValueSeq", OracleDbType.Decimal, 10, "VALUE_SEQ");
                // VALUE is bound as a 10-digit Decimal, so the appended values are numeric ids,
                // not text.
                dataAdapter.InsertCommand.Parameters.Add("Value", OracleDbType.Decimal, 10, "VALUE");
                dataAdapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;
                // Setting the batch size to the row count sends all rows together, as in
                // ExecuteReindex.
                dataAdapter.UpdateBatchSize = dataSet.Tables[0].Rows.Count;
                dataAdapter.Update(dataSet);
            }
        }

        /// <summary>
        /// Builds a delete that removes a value only when card id, field id and value all match.
        /// Rows that differ only in value_seq are therefore all removed.
        /// </summary>
        protected override StringBuilder InitializeRemoveCardValueQuery(string valueTable)
        {
            StringBuilder commandText = new StringBuilder();
            commandText.Append("delete from " + valueTable + " ");
            commandText.AppendLine("where card_id=:CardId and field_id=:FieldId and value=:Value ");
            return commandText;
        }

        /// <summary>
        /// Runs the delete text for each row of the first DataTable, binding CARD_ID, FIELD_ID and
        /// VALUE. There is no ValueSeq parameter.
        /// </summary>
        protected override void ExecuteRemoveCardValue(StringBuilder commandText, DataSet dataSet)
        {
            using (OracleConnection dataConnection = new OracleConnection(DatabaseConfiguration.GetNormalizedConnectionString()))
            {
                OracleDataAdapter dataAdapter = new OracleDataAdapter();
                // The delete is placed in the adapter's InsertCommand slot, so the adapter runs it
                // for rows in the Added state.
                dataAdapter.InsertCommand = new OracleCommand(commandText.ToString(), dataConnection);
                dataAdapter.InsertCommand.CommandTimeout = (int)DatabaseConfiguration.CommandTimeOut.TotalSeconds;
                dataAdapter.InsertCommand.Parameters.Add("CardId", OracleDbType.Decimal, 10, "CARD_ID");
                dataAdapter.InsertCommand.Parameters.Add("FieldId", OracleDbType.Decimal, 10, "FIELD_ID");
                dataAdapter.InsertCommand.Parameters.Add("Value", OracleDbType.Decimal, 10, "VALUE");
                dataAdapter.InsertCommand.UpdatedRowSource = UpdateRowSource.None;
                dataAdapter.UpdateBatchSize = dataSet.Tables[0].Rows.Count;
                dataAdapter.Update(dataSet);
            }
        }
        #endregion
    }
}
