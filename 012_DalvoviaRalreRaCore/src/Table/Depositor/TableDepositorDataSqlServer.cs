/*
 * Builds and runs SQL Server insert, update, delete and row-lock statements for one table
 * described by a TableDefinition, qualifying each table name with the command's SchemaName.
 * Statement text is assembled in StringBuilders with '@Name' placeholders, and AppendParameter
 * adds a parameter with the same '@Name' for each one. The identity value is read back through an
 * output parameter after the insert, and SQL Server error numbers are mapped to
 * DuplicateValueErrorException and ObjectStillInUseException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Microsoft.Data.SqlClient;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Table.Depositor {
   /// <summary>
    /// The TableDepositorDataSqlServer provides the implementations for all necessary data operations for deposits.
   /// </summary>
   /// <example><see cref="TableDepositorData"/></example>
   internal class TableDepositorDataSqlServer : TableDepositorData {
      /// <summary>
      /// Constructor
      /// </summary>
      public TableDepositorDataSqlServer() {
      }
      #region abstract function implementations for TableDepositDataSqlserver
      public override void Insert(TableDefinition tableDefinition, List<NumberTableFieldValue> identifiers, List<TableFieldValue> values) {
         try {
            // At most one identifier is accepted: an empty list leaves identifier null and skips
            // the identity handling, while two or more throw SystemFailureException before any SQL
            // runs.
            NumberTableFieldValue identifier = null;
            if (identifiers.Count > 0) {
               if (identifiers.Count != 1)
                  throw new SystemFailureException("For SQL Server only one identity column per table is allowed");
               identifier = identifiers[0];
            }
            
            StringBuilder columnClause = new StringBuilder();
            StringBuilder valueClause = new StringBuilder();
            DatabaseParameters parameters = new DatabaseParameters();
            // The identifier column is left out of the column list; its value is produced by the
            // database and read back after the insert.
            foreach (TableFieldValue tableFieldValue in values) {
               if (columnClause.Length > 0) {
                  columnClause.Append(", ");
                  valueClause.Append(", ");
               }

               columnClause.Append(tableFieldValue.ColumnDefinition.Name);
               // Blob columns take the value's ToString() text directly in the statement with no
               // parameter, and null values become a literal null; only the remaining values go
               // through AppendParameter.
               if (tableFieldValue.ColumnDefinition.Type == ColumnType.Blob)
                  valueClause.Append(tableFieldValue.ToString());
               else if (tableFieldValue.IsNull())
                  valueClause.Append("null");
               else {
                  valueClause.Append("@" + tableFieldValue.ColumnDefinition.Name);
                  AppendParameter(ref parameters, tableFieldValue);
               }                              
            }

            StringBuilder commandText = new StringBuilder();
            commandText.AppendLine("insert into " + base.DatabaseCommand.SchemaName + "." + tableDefinition.Name + " (" + columnClause.ToString() + ")");
            commandText.AppendLine("values (" + valueClause.ToString() + ")");
            SqlParameter outputParameter = null;
            if (identifier != null) {
               // SCOPE_IDENTITY() returns the identity value created by this insert in the current
               // scope, and the SET copies it into the output parameter; for identifier ID the
               // text ends with 'values (@NAME)' followed by 'SET @ID = SCOPE_IDENTITY()'.
               commandText.Append("SET @" + identifier.ColumnDefinition.Name + " = SCOPE_IDENTITY()");

               // The output parameter is created as decimal with the column's size and added to
               // the same list; the cast requires DatabaseCommand to be a
               // DatabaseCommandSqlServer.
               outputParameter = ((DatabaseCommandSqlServer)DatabaseCommand).CreateOutputParameter("@" + identifier.ColumnDefinition.Name, SqlDbType.Decimal, (int)identifier.ColumnDefinition.Size);
               parameters.Add(new DatabaseParameter(outputParameter, false));
            }
            
            base.DatabaseCommand.ExecuteCommand(commandText.ToString(), parameters, DatabaseCommentHelper.Generate());

            if (identifier != null) {
               // After execution the output value is converted to long and stored back into the
               // caller's identifier object, so the new key is visible to the caller.
               identifier.SetValue(new NumberTableFieldValue(identifier.ColumnDefinition, IshConverter.ToLong(identifier.ColumnDefinition.Name, outputParameter.Value)));
            }
         }
         catch (SqlException exception) {
            // SQL Server error 2601 is a duplicate key in a unique index and becomes
            // DuplicateValueErrorException; other errors are rethrown unchanged.
            if (exception.Number == 2601) {
               throw new DuplicateValueErrorException(exception, exception.Message);
            }
            else
               throw;
         }
      }

      public override void Update(TableDefinition tableDefinition, List<TableFieldValue> keyValues, List<TableFieldValue> values) {
         try {
            DatabaseParameters parameters = new DatabaseParameters();
            StringBuilder setClause = new StringBuilder();
            foreach (TableFieldValue tableFieldValue in values) {
               string columnName = tableFieldValue.ColumnDefinition.Name;
               if (setClause.Length > 0)
                  setClause.Append(", ");
               if (tableFieldValue.ColumnDefinition.Type == ColumnType.Blob)
                  setClause.Append(columnName + "= " + tableFieldValue.ToString());
               else if (tableFieldValue.IsNull())
                  setClause.Append(columnName + "= null ");
               else {
                  setClause.Append(columnName + "= @" + columnName);
                  AppendParameter(ref parameters, tableFieldValue);
               }
            }

            StringBuilder whereClause = new StringBuilder();
            foreach (TableFieldValue tableFieldValue in keyValues) {
               this.AppendToWhereClause(tableFieldValue, whereClause, parameters);
            }

            
            StringBuilder commandText = new StringBuilder();
            commandText.AppendLine("update " + base.DatabaseCommand.SchemaName + "." + tableDefinition.Name);
            commandText.AppendLine("set " + setClause.ToString());
            commandText.Append("where " + whereClause.ToString());
            base.DatabaseCommand.ExecuteCommand(commandText.ToString(), parameters, DatabaseCommentHelper.Generate());
         }
         catch (SqlException exception) {
            if (exception.Number == 2601) {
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
            commandText.AppendLine("delete from " + base.DatabaseCommand.SchemaName + "." + tableDefinition.Name);
            // With no key values the delete has no where clause and covers every row of the table.
            if (whereClause.Length > 0)
               commandText.Append("where " + whereClause.ToString());

            
            base.DatabaseCommand.ExecuteCommand(commandText.ToString(), parameters, DatabaseCommentHelper.Generate());
         }
         catch (SqlException exception) {
            // Error 547 is a constraint conflict, such as a reference from another table, and
            // becomes ObjectStillInUseException.
            if (exception.Number == 547) {
               throw new ObjectStillInUseException(exception);
            }
            else
               throw;
         }
      }

      /// <summary>
      /// Locks the matching rows by selecting the first key column with an updlock hint; keyValues
      /// must be non-empty because keyValues[0] names the selected column.
      /// </summary>
      public override void Lock(TableDefinition tableDefinition, List<TableFieldValue> keyValues, int numberOfAttempts) {
         try {
            string keyName = keyValues[0].ColumnDefinition.Name;
            DatabaseParameters parameters = new DatabaseParameters();
            StringBuilder whereClause = new StringBuilder();
            foreach (TableFieldValue tableFieldValue in keyValues) {
               this.AppendToWhereClause(tableFieldValue, whereClause, parameters);
            }

            StringBuilder commandText = new StringBuilder();
            // lock_timeout is given in milliseconds from the same configured wait time that the
            // Oracle class uses in seconds, so a blocked lock fails after that long instead of
            // waiting without limit.
            commandText.AppendLine("set lock_timeout " + (GetObjectLockWaitTimeQuery().TotalMilliseconds).ToString() + " ");
            commandText.AppendLine("select " + keyName);
            commandText.AppendLine("from " + base.DatabaseCommand.SchemaName + "." + tableDefinition.Name + " with(updlock) ");
            commandText.AppendLine("where " + whereClause.ToString());

            DataSet lockResultData = new DataSet();
            base.DatabaseCommand.ExecuteQuery(commandText.ToString(), lockResultData, parameters, DatabaseCommentHelper.Generate());
         }
         catch (DalvoviaException configurationException) when (configurationException is Configuration.ConfigurationException || configurationException.ResourceId == DatabaseError.DeadlockDetected) {
            // Only a deadlock is retried: each retry sleeps GetNextLockWaitTime and recurses with
            // one fewer attempt, so numberOfAttempts 1 allows two runs before the deadlock is
            // rethrown; any other matched exception is rethrown at once.
            if (configurationException.ResourceId == DatabaseError.DeadlockDetected) {
               if (numberOfAttempts > 0) {
                  TimeSpan sleepTime = GetNextLockWaitTime();
                  base.LogService.Debug("Retrying lock on rows in {0} after sleeping {1}ms [numberOfAttempts:{2}]", tableDefinition.Name, sleepTime.TotalMilliseconds, numberOfAttempts - 1);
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
      /// Adds one ' and '-joined condition per key value; null keys become 'is null' with no
      /// parameter, while an empty string is bound as an ordinary parameter value.
      /// </summary>
      private void AppendToWhereClause(TableFieldValue tableFieldValue, StringBuilder whereClause, DatabaseParameters parameters) {
         string columnName = tableFieldValue.ColumnDefinition.Name;
         if (whereClause.Length > 0)
            whereClause.Append(" and ");

         if (tableFieldValue.IsNull()) {
            whereClause.Append(columnName + " is null");
            return;
         }

         whereClause.Append(columnName + "= @" + columnName);
         AppendParameter(ref parameters, tableFieldValue);
      }

      /// <summary>
      /// Creates a parameter named '@' plus the column name, matching the placeholder text;
      /// Value.Value assumes a non-null value, which callers ensure by testing IsNull first. Blob
      /// and any other type throw NotImplementedException.
      /// </summary>
      private void AppendParameter(ref DatabaseParameters parameters, TableFieldValue tableFieldValue) {
         DatabaseParameter databaseParameter;
         ColumnDefinition columnDefinition = tableFieldValue.ColumnDefinition;
         switch (columnDefinition.Type) {
            case ColumnType.Date:
               DateTime date = ((DateTableFieldValue)tableFieldValue).Value.Value;
               databaseParameter = base.DatabaseCommand.CreateParameter("@" + columnDefinition.Name, date);
               break;
            case ColumnType.Number:
               // ColumnType.Blob is not supported in the context of DB procedure execution.  For the Depositor it is 
               // directly supported in the different SQL constructs.
               long number = ((NumberTableFieldValue)tableFieldValue).Value.Value;
               // Numbers are passed with the size and scale from the column definition.
               databaseParameter = base.DatabaseCommand.CreateParameter("@" + columnDefinition.Name, number, columnDefinition.Size, columnDefinition.Scale);
               break;
            case ColumnType.String:
               databaseParameter = base.DatabaseCommand.CreateParameter("@" + columnDefinition.Name, ((StringTableFieldValue)tableFieldValue).Value);
               break;
            default:
               throw new Utilities.Common.Exceptions.NotImplementedException("The ColumnType " + columnDefinition.Type.ToString() + " is not supported");
         }
         parameters.Add(databaseParameter);
      }
      #endregion
   }
}
