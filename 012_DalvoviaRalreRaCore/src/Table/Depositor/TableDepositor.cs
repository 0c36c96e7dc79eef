/*
 * Writes table rows to the database. Each public method pulls the relevant field values from a
 * TableRow and checks them, then hands them to a database-specific TableDepositorData chosen at
 * construction, timing the call through a log service shared by all instances. Inserts skip null
 * number and date values, and updates send only changed values. Deletes by row, updates and locks
 * require at least one key value. After an insert or update, the same values are passed back to
 * the row's Commit, and the blob insert writes the row first and then streams the binary content
 * into it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;
using static System.String;

namespace Dalvovia.RalreRa.Core.Table.Depositor
{

    public class TableDepositor
    {
        /// <summary>
        /// Static, so every TableDepositor logs through the same service instance.
        /// </summary>
        private static ILogService _logService = LogService.Create(null);

        /// <summary>
        /// Chosen once per instance by TableDepositorData.Create, which picks the Oracle or SQL
        /// Server implementation from the database configuration.
        /// </summary>
        private TableDepositorData _tableDepositorData;

        public TableDepositor() => this._tableDepositorData = TableDepositorData.Create();

        // Inserts the row first, then streams the binary data into the created row.
        public void Insert(BlobTableRow tableRow, Stream inStream)
        {
            // Reads inStream.Length, so the stream must support Length; a non-seekable stream
            // throws NotSupportedException here, before anything is written.
            string displayInformation = $"Insert BlobTableRow with length[{inStream.Length}]";
            TimerToken tokenId = _logService.TimerBegin(displayInformation);
            List<TableFieldValue> rowValues = tableRow.GetValues();
            // The blob column is added to the row values so the insert creates it; the binary
            // content is written afterwards through SetStream, which needs the row to exist
            // already.
            rowValues.Add(tableRow.BlobTableFieldValue);
            List<NumberTableFieldValue> identifiers = tableRow.GetIdentifiers();
            this._tableDepositorData.Insert(tableRow.TableDefinition, identifiers, rowValues);
            
            Configuration.Interfaces.IDatabaseConfiguration cfg = ProjectConfiguration.Current.DatabaseConfiguration;
            var command = cfg.GenerateDatabaseCommand();
            // The target row is located by the row's single Identifier column and value, and the
            // stream goes into the blob column of that row.
            command.SetStream(tableRow.TableDefinition, tableRow.BlobTableFieldValue.ColumnDefinition, null, tableRow.Identifier.ColumnDefinition, tableRow.Identifier.Value, inStream);
            _logService.TimerEnd(tokenId, displayInformation);
        }

        /// <summary>
        /// Save a new TableRow by inserting all non-null TableFields in the table.
        /// </summary>
        /// <param name="tableRow"></param>
        public void Insert(TableRow tableRow)
        {
            string displayInformation = "Insert TableRow";
            TimerToken tokenId = _logService.TimerBegin(displayInformation);
            // Create Insert queries from all TableFields that need insert
            List<TableFieldValue> insertValues = new List<TableFieldValue>();
            // Number and date values that hold no value are left out so the insert gives those
            // columns no value; every other column type is sent as it is, even when IsNull is
            // true.
            foreach (TableFieldValue tableFieldValue in tableRow.GetValues())
            {
                switch (tableFieldValue.ColumnDefinition.Type)
                {
                    case ColumnType.Number:
                        NumberTableFieldValue numberTableFieldValue = (NumberTableFieldValue)tableFieldValue;
                        if (!numberTableFieldValue.IsNull())
                        {
                            insertValues.Add(numberTableFieldValue);
                        }
                        break;
                    case ColumnType.Date:
                        DateTableFieldValue dateTableFieldValue = (DateTableFieldValue)tableFieldValue;
                        if (!dateTableFieldValue.IsNull())
                        {
                            insertValues.Add(dateTableFieldValue);
                        }
                        break;
                    default:
                        insertValues.Add(tableFieldValue);
                        break;
                }
            }
            // When every value was left out, nothing is inserted and Commit is not called.
            if (insertValues.Count > 0)
            {
                this._tableDepositorData.Insert(tableRow.TableDefinition, tableRow.GetIdentifiers(),insertValues);
                tableRow.Commit(insertValues);
            }

            _logService.TimerEnd(tokenId, displayInformation);
        }

        public void Update(TableRow tableRow)
        {
            TimerToken tokenId = _logService.TimerBegin();
            // we pass the updatedTableFields to make an update query only with updated fields...
            List<TableFieldValue> updatedValues = tableRow.GetUpdatedValues();
            // With no changed values, no database call is made and the row is left alone.
            if (updatedValues.Count > 0)
            {
                // we need the keyTableFields to do the update based on those...
                List<TableFieldValue> keyValues = tableRow.GetKeyValues();
                // The key values identify the row to update; without any, the update could not
                // target a row, so it is refused with InvalidParameterException.
                if (keyValues.Count == 0)
                    throw new InvalidParameterException("keyValues", "",
                        "There should be at least one key value");

                this._tableDepositorData.Update(tableRow.TableDefinition, keyValues, updatedValues);
                tableRow.Commit(updatedValues);
            }
            _logService.TimerEnd(tokenId);
        }

        public void Delete(TableRow tableRow)
        {
            TimerToken tokenId = _logService.TimerBegin();
            List<TableFieldValue> keyValues = tableRow.GetKeyValues();
            // Same key rule as Update: a row without key values is refused before anything is
            // deleted.
            if (keyValues.Count == 0)
                throw new InvalidParameterException("keyValues", "", "There should be at least one key value");

            this._tableDepositorData.Delete(tableRow.TableDefinition, keyValues);
            _logService.TimerEnd(tokenId);
        }

        /// <summary>
        /// Unlike Delete(TableRow), the filter list is passed through unchecked, so an empty list
        /// is handed to the TableDepositorData implementation as it is.
        /// </summary>
        public void Delete(TableDefinition tableDefinition, List<TableFieldValue> filterValues)
        {
            TimerToken tokenId = _logService.TimerBegin();
            
            this._tableDepositorData.Delete(tableDefinition, filterValues);
            _logService.TimerEnd(tokenId);
        }

        public void Lock(TableRow tableRow)
        {
            // The retry count comes from ProjectConfiguration.ObjectLockRetries; use the other
            // overload to choose it per call.
            int numberOfAttempts = ProjectConfiguration.Current.ObjectLockRetries;
            this.Lock(tableRow, numberOfAttempts);
        }

        public void Lock(TableRow tableRow, int numberOfAttempts)
        {
            TimerToken tokenId = _logService.TimerBegin();
            List<TableFieldValue> keyValues = tableRow.GetKeyValues();
            // A lock also needs at least one key value to name the row being locked.
            if (keyValues.Count == 0)
                throw new InvalidParameterException("keyValues", "", "There should be at least one key value");

            this._tableDepositorData.Lock(tableRow.TableDefinition, keyValues, numberOfAttempts);
            _logService.TimerEnd(tokenId);
        }
    }
} 
