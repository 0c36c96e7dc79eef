/*
 * Abstract data-access base that turns card reindex requests and link/backlink value changes into
 * in-memory DataSet batches, and hands each batch to a database-specific subclass through abstract
 * Initialize/Execute hooks. Create picks the Oracle or SQL Server subclass. Reindex, AppendValue
 * and RemoveValue share one loop pattern: build the query text once, start a fresh DataSet when
 * the row counter is zero, execute whenever the counter reaches
 * DatabaseConfiguration.UpdateBatchSize, then execute the remainder. Field updates for each value
 * type run delete, insert, then commit.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Base;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Containers;
using Dalvovia.Utilities.Common;


namespace Dalvovia.RalreRa.Core.Services.Depositor
{

    /// <summary>
    /// Data access layer that implements the DepositorServiceData calls
    /// </summary>
    abstract class DepositorServiceData : BaseCoreData
    {

        #region Methods
		public abstract long CreateCard(long cardTypeId, string element);

        public abstract void CreateDocumentCard(long cardTypeId, string element, out long cardId, out long pageId);

        public abstract void DeleteCard(long cardId, string cardTypeElement);

	    public abstract void CheckIfDeleteIsAllowed(long cardId, bool cascadeDeleteReferences);

        /// <summary>
        /// Called once per Reindex call, and the returned builder is passed unchanged to every
        /// ExecuteReindex batch of that call.
        /// </summary>
        protected abstract StringBuilder InitializeReindexQuery();

        protected abstract void ExecuteReindex(StringBuilder commandText, DataSet reindexCards);

        /// <summary>
        /// Receives the valueTable argument of AppendValue as given; the remove variant below is
        /// fed the same way from RemoveValue.
        /// </summary>
        protected abstract StringBuilder InitializeAppendCardValueQuery(string valueTable);

        protected abstract void ExecuteAppendCardValue(StringBuilder commandText, DataSet dataSet);

        protected abstract StringBuilder InitializeRemoveCardValueQuery(string valueTable);

        protected abstract void ExecuteRemoveCardValue(StringBuilder commandText, DataSet dataSet);

        /// <summary>
        /// Called once per update item by the generic DeleteFieldValues helper, with the item's
        /// card id and its field definition's id and value table, before any inserts of the same
        /// update.
        /// </summary>
        protected abstract void DeleteFieldValues(long cardId, long fieldId, string valueTable);

        /// <summary>
        /// One overload per update container type, each called from the matching UpdateFieldValues
        /// overload; DivideListInFieldValueRecordBatches is available to split the records into
        /// batches.
        /// </summary>
        protected abstract void InsertFieldValues(CardUpdateItems updateItems);

        protected abstract void InsertFieldValues(DateUpdateItems updateItems);

        protected abstract void InsertFieldValues(LovUpdateItems updateItems);

        protected abstract void InsertFieldValues(NumberUpdateItems updateItems);

        protected abstract void InsertFieldValues(MLTextUpdateItems updateItems);

        protected abstract void InsertFieldValues(TextUpdateItems updateItems);
		#endregion

        #region Factory

        /// <summary>
        /// Static factory method uses config setting
        /// </summary>
        public static DepositorServiceData Create()
        {
            // Any result other than Oracle falls back to the SQL Server implementation.
            if (IsOracleDatabase(null))
                return new DepositorServiceDataOracle();
            else
                return new DepositorServiceDataSqlServer();
        }

        #endregion

        #region GENERAL METHODS

        /// <summary>
        /// Reindexes the provided cards
        /// </summary>
        /// <param name="cardIds"></param>
        public void Reindex(UniqueLongList cardIds)
        {
            // Counts the rows in the current batch; a value of zero means the next card must start
            // a new DataSet.
            int count = 0;
            DataSet dataSet = new DataSet();
            // Taken once before the loop, so every row in every batch of this call carries the
            // same TIMESTAMP.
            long timestamp = IshConverter.GetTimestamp();
            StringBuilder commandText = InitializeReindexQuery();

            foreach (long cardId in cardIds)
            {
                // Example: with UpdateBatchSize 100 and 250 card ids, ExecuteReindex runs inside
                // the loop for rows 1-100 and 101-200, and after the loop for the last 50.
                if (count == 0)
                    dataSet = InitializeReindexDataSet();
                AppendReindexRow(ref dataSet, cardId, timestamp);

                count++;
                if (count >= DatabaseConfiguration.UpdateBatchSize)
                {
                    ExecuteReindex(commandText, dataSet);
                    count = 0;
                }
            }

            // Without this call the final partial batch would never be sent; an empty cardIds list
            // executes nothing and the initial DataSet is discarded.
            if (count > 0)
                ExecuteReindex(commandText, dataSet);
        }

        #endregion

        #region Field updates

        /// <summary>
        /// Updates the text value fields
        /// </summary>
        public void UpdateFieldValues(TextUpdateItems updateItems)
        {
            // The same order holds in every overload: existing values for each card and field are
            // deleted first, then the new values are inserted, and FieldValue.Commit runs only
            // after both steps return, so an exception in either step leaves the values
            // uncommitted.
            DeleteFieldValues(updateItems);
            InsertFieldValues(updateItems);
            CommitFieldValues(updateItems);
        }

        /// <summary>
        /// Updates the multilingual text fields
        /// </summary>
        public void UpdateFieldValues(MLTextUpdateItems updateItems)
        {
            DeleteFieldValues(updateItems);
            InsertFieldValues(updateItems);
            CommitFieldValues(updateItems);
        }

        /// <summary>
        /// Updates the card fields
        /// </summary>
        public void UpdateFieldValues(CardUpdateItems updateItems)
        {
            DeleteFieldValues(updateItems);
            InsertFieldValues(updateItems);
            CommitFieldValues(updateItems);
        }

        /// <summary>
        /// Updates the LOV fields
        /// </summary>
        public void UpdateFieldValues(LovUpdateItems updateItems)
        {
            DeleteFieldValues(updateItems);
            InsertFieldValues(updateItems);
            CommitFieldValues(updateItems);
        }

        /// <summary>
        /// Updates the date fields
        /// </summary>
        public void UpdateFieldValues(DateUpdateItems updateItems)
        {
            DeleteFieldValues(updateItems);
            InsertFieldValues(updateItems);
            CommitFieldValues(updateItems);
        }

        /// <summary>
        /// Updates the number items
        /// </summary>
        public void UpdateFieldValues(NumberUpdateItems updateItems)
        {
            DeleteFieldValues(updateItems);
            InsertFieldValues(updateItems);
            CommitFieldValues(updateItems);
        }

        #endregion

        #region Link and backlink updates

        /// <summary>
        /// Appends an LOV or card value for each of the cardIds provided
        /// </summary>
        /// <param name="cardIds">List of cardIds</param>
        /// <param name="fieldId">FieldId that specifies type of value</param>
        /// <param name="valueTable">Table where the valueidentifier is stored</param>
        /// <param name="value">Value that needs to be appended (cardId or LOV technical name)</param>
        public void AppendValue(UniqueLongList cardIds, long fieldId, string valueTable, long value)
        {
            int count = 0;
            DataSet dataSet = new DataSet();
            // valueTable is consumed only here; the per-batch rows do not carry it.
            StringBuilder commandText = InitializeAppendCardValueQuery(valueTable);

            foreach (long cardId in cardIds)
            {
                // Passing true adds the VALUE_SEQ column, which the five-argument
                // AppendCardValueRow below fills.
                if (count == 0)
                    dataSet = InitializeCardValueDataSet(true);
                // value is passed as both the sequence and the value, so every appended row has
                // VALUE_SEQ equal to VALUE.
                AppendCardValueRow(ref dataSet, cardId, fieldId, value, value);

                count++;
                if (count >= DatabaseConfiguration.UpdateBatchSize)
                {
                    ExecuteAppendCardValue(commandText, dataSet);
                    count = 0;
                }
            }

            if (count > 0)
                ExecuteAppendCardValue(commandText, dataSet);
        }

        /// <summary>
        /// Removes an LOV or card value for each of the cardIds provided
        /// If the LOV or card value exists multiple times for the same field, it will be removed only once
        /// </summary>
        /// <param name="cardIds">List of cardIds</param>
        /// <param name="fieldId">FieldId that specifies type of value</param>
        /// <param name="valueTable">Table where the valueidentifier is stored</param>
        /// <param name="value">Value that needs to be removed (cardId or LOV technical name)</param>
        public void RemoveValue(UniqueLongList cardIds, long fieldId, string valueTable, long value)
        {
            int count = 0;
            DataSet dataSet = new DataSet();
            StringBuilder commandText = InitializeRemoveCardValueQuery(valueTable);

            foreach (long cardId in cardIds)
            {
                if (count == 0)
                    dataSet = InitializeCardValueDataSet(false);
                AppendCardValueRow(ref dataSet, cardId, fieldId, value);

                count++;
                if (count >= DatabaseConfiguration.UpdateBatchSize)
                {
                    ExecuteRemoveCardValue(commandText, dataSet);
                    count = 0;
                }
            }

            if (count > 0)
                ExecuteRemoveCardValue(commandText, dataSet);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Calls Commit on each item's FieldValue in enumeration order; it is the last step of
        /// every UpdateFieldValues overload.
        /// </summary>
        private void CommitFieldValues<T, TU>(UpdateItems<T, TU> updateItems) where T : UpdateItem<TU>
        {
            foreach (var updateItem in updateItems)
            {
                updateItem.FieldValue.Commit();
            }
        }

        /// <summary>
        /// Turns each update item into a call to the abstract per-card overload, so each item costs
        /// one delete call.
        /// </summary>
        private void DeleteFieldValues<T, TU>(UpdateItems<T, TU> updateItems) where T : UpdateItem<TU>
        {
            foreach (var updateItem in updateItems)
            {
                DeleteFieldValues(updateItem.CardId, updateItem.FieldDefinition.Id, updateItem.FieldDefinition.ValueTable);
            }
        }

        /// <summary>
        /// Builds a one-table DataSet whose table is named "Table"; AppendReindexRow fills these
        /// three columns by name.
        /// </summary>
        private DataSet InitializeReindexDataSet()
        {
            DataTable table = new DataTable("Table");
            table.Columns.Add(DatabaseCommand.CreateColumn("CARD_ID", "System.Int64"));
            table.Columns.Add(DatabaseCommand.CreateColumn("TIMESTAMP", "System.Int64"));
            table.Columns.Add(DatabaseCommand.CreateColumn("ACTION", "System.String"));

            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(table);

            return dataSet;
        }

        private void AppendReindexRow(ref DataSet dataSet, long cardId, long timeStamp)
        {
            DataRow row = dataSet.Tables[0].NewRow();

            row["CARD_ID"] = cardId;
            row["TIMESTAMP"] = timeStamp;
            // Every reindex row carries the same fixed action, 'U'.
            row["ACTION"] = 'U';

            dataSet.Tables[0].Rows.Add(row);
        }

        /// <summary>
        /// The valueSeq flag must match the row overload used afterwards: a row written with
        /// VALUE_SEQ into a table built with false would fail, because the DataRow indexer throws
        /// for an unknown column name.
        /// </summary>
        private DataSet InitializeCardValueDataSet(bool valueSeq)
        {
            DataTable table = new DataTable("Table");
            table.Columns.Add(DatabaseCommand.CreateColumn("CARD_ID", "System.Int64"));
            table.Columns.Add(DatabaseCommand.CreateColumn("FIELD_ID", "System.Int64"));
            if (valueSeq)
                table.Columns.Add(DatabaseCommand.CreateColumn("VALUE_SEQ", "System.Int64"));
            table.Columns.Add(DatabaseCommand.CreateColumn("VALUE", "System.Int64"));

            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(table);

            return dataSet;
        }

        /// <summary>
        /// Four-argument form for tables built without VALUE_SEQ, used by RemoveValue.
        /// </summary>
        private void AppendCardValueRow(ref DataSet dataSet, long cardId, long fieldId, long value)
        {
            DataRow row = dataSet.Tables[0].NewRow();

            row["CARD_ID"] = cardId;
            row["FIELD_ID"] = fieldId;
            row["VALUE"] = value;

            dataSet.Tables[0].Rows.Add(row);
        }

        /// <summary>
        /// Five-argument form for tables built with VALUE_SEQ, used by AppendValue.
        /// </summary>
        private void AppendCardValueRow(ref DataSet dataSet, long cardId, long fieldId, long valueSeq, long value)
        {
            DataRow row = dataSet.Tables[0].NewRow();

            row["CARD_ID"] = cardId;
            row["FIELD_ID"] = fieldId;
            row["VALUE_SEQ"] = valueSeq;
            row["VALUE"] = value;

            dataSet.Tables[0].Rows.Add(row);
        }

        /// <summary>
        /// Flattens the field value records of all update items into sublists of at most batchSize,
        /// in enumeration order, and returns the total record count. Example: batchSize 3 and two
        /// items with 2 and 4 records give [r1,r2,r3] and [r4,r5,r6] and return 6. With no records
        /// the list stays empty and 0 is returned; a batchSize of zero makes the modulo below throw
        /// DivideByZeroException.
        /// </summary>
        protected int DivideListInFieldValueRecordBatches<T, TU>(UpdateItems<T, TU> updateItems, int batchSize, out List<List<FieldValueRecord<TU>>> list) where T : UpdateItem<TU>
        {
            int totalFieldValuesCount = 0;
            list = new List<List<FieldValueRecord<TU>>>();
            // This first list is never added to the result, because the first record hits 0 %
            // batchSize == 0 and replaces it.
            List<FieldValueRecord<TU>> currentList = new List<FieldValueRecord<TU>>();
            foreach (var updateItem in updateItems)
            {
                foreach (var fieldValue in updateItem)
                {
                    // A new sublist starts whenever the running total is a multiple of batchSize,
                    // so batches can span update item boundaries.
                    if (totalFieldValuesCount % batchSize == 0)
                    {
                        currentList = new List<FieldValueRecord<TU>>();
                        list.Add(currentList);
                    }
                    currentList.Add(fieldValue);
                    totalFieldValuesCount++;
                }
            }
            return totalFieldValuesCount;
        }

        #endregion
    }
}
