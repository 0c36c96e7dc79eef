/*
 * Builds and runs Oracle insert, update, delete and row-lock statements for a table described by a
 * TableDefinition and lists of typed field values. Each public method assembles its SQL text
 * column by column in StringBuilders, while AppendParameter adds one bind parameter for every
 * ':Name' placeholder, so text and parameter list must stay in step. AppendToWhereClause is shared
 * by Update, Delete and Lock to turn key values into 'and'-joined conditions. Oracle error numbers
 * are mapped to DuplicateValueErrorException and ObjectStillInUseException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using DalvoviaException = Dalvovia.Utilities.Common.Exceptions.DalvoviaException;

namespace Dalvovia.RalreRa.Core.Table.Depositor {
   /// <summary>
    /// The TableDepositorDataOracle provides the implementations for all necessary data operations for deposits.
   /// </summary>
   /// <example><see cref="TableDepositorData"/></example>
    internal class TableDepositorDataOracle : TableDepositorData {
      /// <summary>
      /// Constructor
      /// </summary>
        public TableDepositorDataOracle() {
      }
      #region abstract function implementations for TableDespositorDataOracle
      /// <summary>
      /// Identifier columns with a sequence get their value from GetNextSequenceNumber before the
      /// insert runs, and the identifier object is updated in place so the caller sees the new key;
      /// identifiers without a sequence are left out of the statement entirely.
      /// </summary>
      public override void Insert(TableDefinition tableDefinition, List<NumberTableFieldValue> identifiers, List<TableFieldValue> values) {
         try {
            StringBuilder columnClause = new StringBuilder();
            StringBuilder valueClause = new StringBuilder();
            DatabaseParameters parameters = new DatabaseParameters();
            foreach (NumberTableFieldValue identifier in identifiers) {
               if (!string.IsNullOrEmpty(identifier.ColumnDefinition.Sequence)) {
                  long newSequenceNumber = GetNextSequenceNumber(identifier);
                  identifier.SetValue(new NumberTableFieldValue(identifier.ColumnDefinition, newSequenceNumber));
                  // Separators are added only once a column is already present, so both loops
                  // share one comma rule; identifier ID followed by values NAME and a blob DATA
                  // yields 'insert into T (ID, NAME, DATA)' and 'values (:ID, :NAME,
                  // EMPTY_BLOB())'.
                  if (columnClause.Length > 0) {
                     columnClause.Append(", ");
                     valueClause.Append(", ");
                  }

                  columnClause.Append(identifier.ColumnDefinition.Name);
                  valueClause.Append(":" + identifier.ColumnDefinition.Name);
                  // The sequence value is bound here as a plain long with the column's size and
                  // scale, without going through AppendParameter.
                  parameters.Add(base.DatabaseCommand.CreateParameter(identifier.ColumnDefinition.Name, newSequenceNumber, identifier.ColumnDefinition.Size, identifier.ColumnDefinition.Scale));
               }
            }


            foreach (TableFieldValue tableFieldValue in values) {
               if (columnClause.Length > 0) {
                  columnClause.Append(", ");
                  valueClause.Append(", ");
               }

               columnClause.Append(tableFieldValue.ColumnDefinition.Name);
               // Blob columns are written as EMPTY_BLOB() with no parameter, whatever their value,
               // and null values become a literal null; only the remaining values reach
               // AppendParameter, so it never sees a blob or a null from this loop.
               if (tableFieldValue.ColumnDefinition.Type == ColumnType.Blob)
                  valueClause.Append("EMPTY_BLOB()");
               else if (tableFieldValue.IsNull())
                  valueClause.Append("null");
               else {
                  valueClause.Append(":" + tableFieldValue.ColumnDefinition.Name);
                  AppendParameter(ref parameters, tableFieldValue);
               }
            }

            StringBuilder commandText = new StringBuilder();
            commandText.AppendLine("insert into " + tableDefinition.Name + " (" + columnClause.ToString() + ")");
            commandText.Append("values (" + valueClause.ToString() + ")");

            base.DatabaseCommand.ExecuteCommand(commandText.ToString(), parameters, DatabaseCommentHelper.Generate());
         }
         catch (OracleException exception) {
            // Oracle error 1 is the unique-constraint violation and becomes
            // DuplicateValueErrorException; every other Oracle error is rethrown unchanged.
            if (exception.Number == 1) {
               throw new DuplicateValueErrorException(exception, exception.Message);
            }
            else
               throw;
         }
      }

      /// <summary>
      /// Builds 'update T set A= :A, B= EMPTY_BLOB() where K= :K'; set parameters are added to the
      /// shared list before key parameters, in the same order their placeholders appear in the
      /// text.
      /// </summary>
      public override void Update(TableDefinition tableDefinition, List<TableFieldValue> keyValues, List<TableFieldValue> values) {
         try {
            DatabaseParameters parameters = new DatabaseParameters();
            StringBuilder setClause = new StringBuilder();
            foreach (TableFieldValue tableFieldValue in values) {
               string columnName = tableFieldValue.ColumnDefinition.Name;
               if (setClause.Length > 0)
                  setClause.Append(", ");
               if (tableFieldValue.ColumnDefinition.Type == ColumnType.Blob)
                  setClause.Append(columnName + "= EMPTY_BLOB() ");
               else if (tableFieldValue.IsNull())
                  setClause.Append(columnName + "= null ");
               else {
                  setClause.Append(columnName + "= :" + columnName);
                  AppendParameter(ref parameters, tableFieldValue);
               }
            }

            StringBuilder whereClause = new StringBuilder();
            foreach (TableFieldValue tableFieldValue in keyValues) {
               this.AppendToWhereClause(tableFieldValue, whereClause, parameters);
            }


            StringBuilder commandText = new StringBuilder();
            commandText.AppendLine("update " + tableDefinition.Name);
            commandText.AppendLine("set " + setClause.ToString());
            commandText.Append("where " + whereClause.ToString());
            base.DatabaseCommand.ExecuteCommand(commandText.ToString(), parameters, DatabaseCommentHelper.Generate());
         }
         catch (OracleException exception) {
            // An update can also break a unique constraint, so the same error 1 mapping as Insert
            // applies.
            if (exception.Number == 1) {
               throw new DuplicateValueErrorException(exception, exception.Message);
            }
            else
               throw;
         }
      }

      public override void Delete(TableDefinition tableDefinition, List<TableFieldValue> keyValues) {
         try {
            DatabaseParameters parameters = new DatabaseParameters();
            StringBuilder whereClause = new StringBuilder();
            foreach (TableFieldValue tableFieldValue in keyValues) {
               this.AppendToWhereClause(tableFieldValue, whereClause, parameters);
            }


            StringBuilder commandText = new StringBuilder();
            commandText.AppendLine("delete from " + tableDefinition.Name);
            // With an empty keyValues list no where clause is added, so the statement covers every
            // row of the table.
            if (whereClause.Length > 0)
               commandText.Append("where " + whereClause.ToString());


            base.DatabaseCommand.ExecuteCommand(commandText.ToString(), parameters, DatabaseCommentHelper.Generate());
         }
         catch (OracleException exception) {
            //Oracle 2292 is FK violation
            if (exception.Number == 2292)
               throw new ObjectStillInUseException(exception);
            else
               throw;
         }
      }

      /// <summary>
      /// Locks the matching rows with select ... for update, selecting only the first key column;
      /// keyValues must hold at least one entry because keyValues[0] supplies that column name.
      /// </summary>
      public override void Lock(TableDefinition tableDefinition, List<TableFieldValue> keyValues, int numberOfAttempts) {
         try {
            string keyName = keyValues[0].ColumnDefinition.Name;
            DatabaseParameters parameters = new DatabaseParameters();
            StringBuilder whereClause = new StringBuilder();
            foreach (TableFieldValue tableFieldValue in keyValues) {
               AppendToWhereClause(tableFieldValue, whereClause, parameters);
            }

            StringBuilder commandText = new StringBuilder();
            commandText.AppendLine("select " + keyName);
            commandText.AppendLine("from " + tableDefinition.Name);
            commandText.AppendLine("where " + whereClause.ToString());
            commandText.Append(" for update of " + keyName + " wait ");
            // The wait clause takes the configured lock wait time in seconds, so Oracle raises an
            // error after that long instead of blocking without limit.
            commandText.Append((GetObjectLockWaitTimeQuery().TotalSeconds).ToString());

            DataSet lockResultData = new DataSet();
            this.DatabaseCommand.ExecuteQuery(commandText.ToString(), lockResultData, parameters, DatabaseCommentHelper.Generate());
         }
         catch (DalvoviaException configurationException) when (configurationException is Configuration.ConfigurationException || configurationException.ResourceId == DatabaseError.DeadlockDetected) {
            // Only deadlocks are retried. Any other ConfigurationException with a different
            // resource id is rethrown to the caller.
            if (configurationException.ResourceId == DatabaseError.DeadlockDetected) {
               // Each deadlock retry sleeps GetNextLockWaitTime and recurses with one fewer
               // attempt; with numberOfAttempts 2 the select runs at most three times and the
               // third deadlock is rethrown.
               if (numberOfAttempts > 0) {
                  TimeSpan sleepTime = GetNextLockWaitTime();
                  this.LogService.Debug("Retrying lock on rows in {0} after sleeping {1}ms [numberOfAttempts:{2}]", tableDefinition.Name, sleepTime.TotalMilliseconds, numberOfAttempts - 1);
                  System.Threading.Thread.Sleep(sleepTime);
                  Lock(tableDefinition, keyValues, numberOfAttempts - 1);
               }
               else
                  throw;
            }
            else
               throw;
         }
      }
      #endregion

      #region private Helper methods    
      /// <summary>
      /// Gets the next sequence number from the database for the specified <see cref="NumberTableFieldValue"/>'s <see cref="ColumnDefinition"/>.
      /// </summary>
      /// <param name="identifier">the <see cref="NumberTableFieldValue"/> to retrieve the next sequence number for</param>
      /// <returns>the next sequence number from the database for the specified <see cref="NumberTableFieldValue"/>'s <see cref="ColumnDefinition"/></returns>
      private long GetNextSequenceNumber(NumberTableFieldValue identifier) {
         // Reads nextval of the sequence named in the column definition from dual; any Oracle
         // error, such as an unknown sequence name, is reported as
         // DatabaseConfigurationInvalidColumnException carrying only the message.
         try {
            string oracleSequenceQuery = "select " + identifier.ColumnDefinition.Sequence + ".nextval SEQUENCENR from dual ";

            DataSet sequenceDataSet = new DataSet();
            base.DatabaseCommand.ExecuteQuery(oracleSequenceQuery, sequenceDataSet, DatabaseCommentHelper.Generate());

            // The single returned value is converted to long with IshConverter.ToLong.
            return IshConverter.ToLong("SequenceNumber", sequenceDataSet.Tables[0].Rows[0]["SEQUENCENR"]);
         }
         catch (OracleException exception) {
            throw new DatabaseConfigurationInvalidColumnException(exception.Message);
         }
      }

      /// <summary>
      /// Adds one ' and '-joined condition per key value; null keys become 'is null' and add no
      /// parameter.
      /// </summary>
      private void AppendToWhereClause(TableFieldValue tableFieldValue, StringBuilder whereClause, DatabaseParameters parameters) {
         string columnName = tableFieldValue.ColumnDefinition.Name;
         if (whereClause.Length > 0)
            whereClause.Append(" and ");

         if (tableFieldValue.IsNull()) {
            whereClause.Append(columnName + " is null");
            return;
         }
         else if (tableFieldValue.ColumnDefinition.Type == ColumnType.String && ((StringTableFieldValue)tableFieldValue).Value == string.Empty) {
            // Oracle stores an empty string as NULL, so a '= ' comparison with an empty value
            // would match nothing; an empty string key is therefore compared with 'is null' as
            // well.
            whereClause.Append(columnName + " is null");
            return;
         }

         // The placeholder is ':' plus the column name, while AppendParameter creates the
         // parameter under the bare column name.
         whereClause.Append(columnName + "= :" + columnName);
         AppendParameter(ref parameters, tableFieldValue);
      }

      /// <summary>
      /// Creates one bind parameter named after the column from the value's typed content;
      /// Value.Value assumes a non-null value, which every caller ensures by checking IsNull first.
      /// Blob and any other column type throw NotImplementedException, which a blob key passed to
      /// AppendToWhereClause would reach.
      /// </summary>
      private void AppendParameter(ref DatabaseParameters parameters, TableFieldValue tableFieldValue) {
         DatabaseParameter databaseParameter;
         ColumnDefinition columnDefinition = tableFieldValue.ColumnDefinition;
         switch (columnDefinition.Type) {
            case ColumnType.Date:
               DateTime date = ((DateTableFieldValue)tableFieldValue).Value.Value;
               databaseParameter = base.DatabaseCommand.CreateParameter(columnDefinition.Name, date);
               break;
            case ColumnType.Number:
               // ColumnType.Blob is not supported in the context of DB procedure execution.  For the Depositor it is 
               // directly supported in the different SQL constructs.
               long number = ((NumberTableFieldValue)tableFieldValue).Value.Value;
               // Numbers are passed with the size and scale from the column definition.
               databaseParameter = base.DatabaseCommand.CreateParameter(columnDefinition.Name, number, columnDefinition.Size, columnDefinition.Scale);
               break;
            case ColumnType.String:
               databaseParameter = base.DatabaseCommand.CreateParameter(columnDefinition.Name, ((StringTableFieldValue)tableFieldValue).Value);
               break;
            default:
               throw new Utilities.Common.Exceptions.NotImplementedException("The ColumnType " + columnDefinition.Type.ToString() + " is not supported");
         }
         parameters.Add(databaseParameter);
      }
      #endregion
   }
}
