using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Dalvovia.RalreRa.Configuration.Extensions;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Configuration.Database
{
    /// <summary>
    /// This is the vendor-neutral base for running queries and commands. Its overload chains all
    /// end in the abstract ExecuteQuery and ExecuteCommand overloads that also take a timeout and a
    /// logException flag.
    /// </summary>
    public abstract class DatabaseCommand
    {
        /// <summary>
        /// Each access calls LogService.Create() again. No instance is cached by this property.
        /// </summary>
        protected static ILogService LogService { get => Dalvovia.Utilities.Logging.LogService.Create(); }

        public DatabaseConfiguration DatabaseConfiguration { get; }
        /// <summary>
        /// The schema name is read from the configuration on every call, so it follows that object
        /// and is never copied.
        /// </summary>
        public string SchemaName { get => this.DatabaseConfiguration.SchemaName; }
        /// <summary>
        /// Returns the length of the default RalreRa list separator '|'
        /// </summary>
        public int DefaultListSeparatorLength { get; }

        /// <summary>
        /// The constructor is internal, so only this assembly can derive a vendor command from it.
        /// </summary>
        internal DatabaseCommand(DatabaseConfiguration databaseConfiguration)
        {
            this.DatabaseConfiguration = databaseConfiguration;
            // This is always 1, the length of the "|" list separator.
            DefaultListSeparatorLength = "|".Length;
        }

        /// <summary>
        /// Vendor-specific. It substitutes parameter values into the command text, for example for
        /// logging or comments.
        /// </summary>
        public abstract string ReplaceParametersInCommandText(string commandText, DatabaseParameters parameters);

        /// <summary>
        /// Appends a security part to an existing string builder containing the RalreRa SQL query.
        /// </summary>
        /// <param name="databaseQuery">Designate the storage query that must apply security.</param>
        /// <param name="columnName">Identifies the column for security checks. Usually of the pattern "CardId in (#)" for a subquery or "CardId = #" for a scalar.</param>
        /// <param name="userRights">Holds the MinLevel and SignOff rights, if null no element security is applied but business will apply card and plan security</param>
        /// <remarks>Subquery possible layout of the returned where part:  WHERE x.CardId in (listOfUsableCardIds)</remarks>
        public void AppendSecurityPart(DatabaseQuery databaseQuery, string columnName, LOVValues userRights)
        {
            // A single column is wrapped in a one-element array so all overloads end in the
            // abstract WhereQueryPart variant.
            this.AppendSecurityPart(databaseQuery, new string[] { columnName }, userRights);
        }

        /// <summary>
        /// Appends a security part to an existing string builder containing the RalreRa SQL query.
        /// </summary>
        /// <param name="databaseQuery">Designate the storage query that must apply security.</param>
        /// <param name="columnName">Identifies the column for security checks. Usually of the pattern "CardId in (#)" for a subquery or "CardId = #" for a scalar.</param>
        /// <param name="userRights">Holds the MinLevel and SignOff rights, if null no element security is applied but business will apply card and plan security</param>
        /// <remarks>Subquery possible layout of the returned where part:  WHERE x.CardId in (listOfUsableCardIds)</remarks>
        public void AppendSecurityPart(DatabaseQuery databaseQuery, string[] columnName, LOVValues userRights)
        {
            // Security is written into the query's own Where part, so it changes databaseQuery in
            // place.
            this.AppendSecurityPart(databaseQuery.Where, columnName, userRights);
        }

        /// <summary>
        /// Appends a security part to an existing string builder containing the RalreRa SQL query.
        /// </summary>
        /// <param name="whereQueryPart">Designate the storage query that must apply security.</param>
        /// <param name="columnName">Identifies the column for security checks. Usually of the pattern "CardId in (#)" for a subquery or "CardId = #" for a scalar.</param>
        /// <param name="userRights">Holds the MinLevel and SignOff rights, if null no element security is applied but business will apply card and plan security</param>
        /// <remarks>Subquery possible layout of the returned where part:  WHERE x.CardId in (listOfUsableCardIds)</remarks>
        public abstract void AppendSecurityPart(WhereQueryPart whereQueryPart, string[] columnName, LOVValues userRights);

        /// <summary>
        /// Will rename a value container/card. This entails renaming of the card in official languages and updating the all physical references. The current vendor build rename card procedures for in all languages.
        /// </summary>
        /// <param name="cardValue">Holds the cardid, element id and language on which you want to apply the rename.</param>
        /// <param name="newElementName">New elementidentifier to use for renaming</param>
        public abstract void Rename(CardValue cardValue, string newElementName);

        /// <summary>
        /// Appends a inline collection to a SQL statement as a named subquery for a join. Query will simulate it's a parameter. Useful for larger in() lists.
        /// </summary>
        public abstract void AppendListToNumberTable(DatabaseQuery databaseQuery, string columnName, string tableAlias);

        /// <summary>
        /// Prepares the list parameters for the enhanced in() list
        /// </summary>
        public abstract void FillListParameters(DatabaseQuery databaseQuery, List<long> cardIds, out List<long> questionSet);

        /// <summary>
        /// Initializes the builder array used to split up an in() collection in manageable blobs
        /// </summary>
        public abstract StringBuilder[] InitializeStringBuilderList();

        /// <summary>
        /// Adds up the signle list parameter into the database query
        /// </summary>
        public abstract void AppendListParameters(DatabaseQuery databaseQuery, StringBuilder[] lists);

        /// <summary>
        /// Appends a inline collection for a string List
        /// </summary>
        public abstract void AppendListToStringTable(DatabaseQuery databaseQuery, string columnName, string tableAlias);

        /// <summary>
        /// Prepares the string list parameters for the enhanced in() list
        /// </summary>
        public abstract void FillListParameters(DatabaseQuery databaseQuery, List<string> logicalIds, out List<string> questionSet);

        /// <summary>
        /// Returns the DatabaseStream over which data can be read
        /// </summary>
        /// <param name="tableDefinition">Specifies the table and schema if any</param>
        /// <param name="blobColumnDefinition">Refers to a blob/clob cell in a certain column</param>
        /// <param name="idColumnDefinition">Identifies the row in a table</param>
        /// <param name="id">Identifies the row in a table</param>
        public abstract DatabaseStream CreateStream(TableDefinition tableDefinition, ColumnDefinition blobColumnDefinition, ColumnDefinition idColumnDefinition, object id);

        /// <summary>
        /// Uses the configured CommandTimeOut as the upload timeout.
        /// </summary>
        public void SetStream(TableDefinition tableDefinition, ColumnDefinition blobColumnDefinition, ColumnDefinition sizeColumnDefinition, ColumnDefinition idColumnDefinition, object id, Stream inStream)
        {
            this.SetStream(tableDefinition, blobColumnDefinition, sizeColumnDefinition, idColumnDefinition, id, inStream, this.DatabaseConfiguration.CommandTimeOut);
        }

        /// <summary>
        /// Stores the given <paramref name="inStream">stream</paramref> into the <paramref name="tableDefinition">table</paramref>, <paramref name="blobColumnDefinition">blobcolumn</paramref> identified by the <paramref name="idColumnDefinition">idcolumn</paramref> and <paramref name="id">id</paramref>.
        /// </summary>
        /// <param name="tableDefinition">Table holding the LOB column set and identified by id column and id parameter.</param>
        /// <param name="blobColumnDefinition">Column identifying the BLOB or CLOB column set in which to store in.</param>
        /// <param name="sizeColumnDefinition">Column identifying the receiving data size column in bytes.</param>
        /// <param name="idColumnDefinition">Column identifying the table row for the inStream to be stored in.</param>
        /// <param name="id">Identifies the table row for the inStream to be stored in.</param>
        /// <param name="inStream">Identifies the inStream containing the data, wrap it in a singular Stream class to support streaming.</param>
        /// <param name="commandTimeOut">TimeSpan containing the upload timeout</param>
        public abstract void SetStream(TableDefinition tableDefinition, ColumnDefinition blobColumnDefinition, ColumnDefinition sizeColumnDefinition, ColumnDefinition idColumnDefinition, object id, Stream inStream, TimeSpan commandTimeOut);

        /// <summary>
        /// Executes a query that can return resultset and allows you to inspect at the resultsset by executing afterwards something like ValidateDataSet
        /// </summary>
        public int ExecuteQuery(string query, DataSet result, string comment)
        {
            // Runs with an empty parameter set and the configured timeout. logException defaults
            // to true further down the chain.
            return ExecuteQuery(query, result, new DatabaseParameters(), this.DatabaseConfiguration.CommandTimeOut, comment);
        }

        /// <summary>
        /// Executes a query that can return resultset and allows you to inspect at the resultsset by executing afterwards something like ValidateDataSet
        /// </summary>
        public int ExecuteQuery(string query, DataSet result, TimeSpan commandTimeOut, string comment)
        {
            return ExecuteQuery(query, result, new DatabaseParameters(), commandTimeOut, comment);
        }

        /// <summary>
        /// Executes a query that can return resultset and allows you to inspect at the resultsset by executing afterwards something like ValidateDataSet
        /// </summary>
        public int ExecuteQuery(DatabaseQuery databaseQuery, DataSet result, string comment)
        {
            // The comment is passed through databaseQuery.AppendComment, so the query object
            // decides the final comment text.
            return ExecuteQuery(databaseQuery.Query, result, databaseQuery.GetDatabaseParameters(), databaseQuery.AppendComment(comment));
        }

        /// <summary>
        /// Executes a query that can return resultset and allows you to inspect at the resultsset by executing afterwards something like ValidateDataSet
        /// </summary>
        public int ExecuteQuery(string query, DataSet result, DatabaseParameters parameters, string comment)
        {
            // Uses the configured CommandTimeOut.
            return ExecuteQuery(query, result, parameters, this.DatabaseConfiguration.CommandTimeOut, comment);
        }
        /// <summary>
        /// Executes a query that can return resultset and allows you to inspect at the resultsset by executing afterwards something like ValidateDataSet
        /// </summary>
        public int ExecuteQuery(string query, DataSet result, DatabaseParameters parameters, string comment, bool logException)
        {
            // Lets callers turn off exception logging, for example when a failure is expected and
            // handled.
            return ExecuteQuery(query, result, parameters, this.DatabaseConfiguration.CommandTimeOut, comment, logException);
        }
        /// <summary>
        /// Executes a query that can return resultset and allows you to inspect at the resultsset by executing afterwards something like ValidateDataSet
        /// </summary>
        public int ExecuteQuery(string query, DataSet result, DatabaseParameters parameters, TimeSpan commandTimeOut, string comment)
        {
            // Exceptions are logged by default.
            return ExecuteQuery(query, result, parameters, commandTimeOut, comment, true);
        }

        /// <summary>
        /// Executes a query that can return resultset and allows you to inspect at the resultsset by executing afterwards something like ValidateDataSet
        /// </summary>
        public abstract int ExecuteQuery(string query, DataSet result, DatabaseParameters parameters, TimeSpan commandTimeOut, string comment, bool logException);
        /// <summary>
        /// The column is non-unique and does not allow DBNull. Type.GetType returns null for an
        /// unknown type name, so columnType must be a resolvable type name, for example
        /// "System.Int64".
        /// </summary>
        public DataColumn CreateColumn(string columnName, string columnType)
        {
            return new DataColumn(columnName) { DataType = Type.GetType(columnType), Unique = false, AllowDBNull = false };
        }

        /// <summary>
        /// Executes a database command
        /// </summary>
        public int ExecuteCommand(string commandStatement, string comment)
        {
            // This overload chain leaves the command type to the abstract implementation. The
            // CommandType overloads below pass it explicitly.
            return ExecuteCommand(commandStatement, this.DatabaseConfiguration.CommandTimeOut, comment);
        }

        /// <summary>
        /// Executes a database command
        /// </summary>
        public int ExecuteCommand(string commandStatement, TimeSpan commandTimeOut, string comment)
        {
            // An empty parameter set is created for each call.
            return ExecuteCommand(commandStatement, new DatabaseParameters(), commandTimeOut, comment);
        }

        /// <summary>
        /// Executes a database command
        /// </summary>
        public int ExecuteCommand(string commandStatement, DatabaseParameters parameters, string comment)
        {
            // Uses the configured CommandTimeOut.
            return ExecuteCommand(commandStatement, parameters, this.DatabaseConfiguration.CommandTimeOut, comment);
        }

        /// <summary>
        /// Executes a database command
        /// </summary>
        public int ExecuteCommand(string commandStatement, DatabaseParameters parameters, string comment, bool logException)
        {
            // Lets callers skip exception logging.
            return ExecuteCommand(commandStatement, parameters, this.DatabaseConfiguration.CommandTimeOut, comment, logException);
        }

        /// <summary>
        /// Executes a database command
        /// </summary>
        public int ExecuteCommand(string commandStatement, DatabaseParameters parameters, TimeSpan commandTimeOut, string comment)
        {
            // Exceptions are logged by default.
            return ExecuteCommand(commandStatement, parameters, commandTimeOut, comment, true);
        }

        /// <summary>
        /// Executes a database command
        /// </summary>
        public int ExecuteCommand(string commandStatement, CommandType commandType, string comment)
        {
            // Uses the configured CommandTimeOut with an explicit command type, for example for
            // stored procedures.
            return ExecuteCommand(commandStatement, this.DatabaseConfiguration.CommandTimeOut, commandType, comment);
        }
        /// <summary>
        /// Executes a database command
        /// </summary>
        public int ExecuteCommand(string commandStatement, TimeSpan commandTimeOut, CommandType commandType, string comment)
        {
            // An empty parameter set is created for each call.
            return ExecuteCommand(commandStatement, new DatabaseParameters(), commandTimeOut, commandType, comment);
        }

        /// <summary>
        /// Executes a database command
        /// </summary>
        public int ExecuteCommand(string commandStatement, DatabaseParameters parameters, CommandType commandType, string comment)
        {
            // Uses the configured CommandTimeOut.
            return ExecuteCommand(commandStatement, parameters, this.DatabaseConfiguration.CommandTimeOut, commandType, comment);
        }

        /// <summary>
        /// Executes a database command
        /// </summary>
        public int ExecuteCommand(string commandStatement, DatabaseParameters parameters, TimeSpan commandTimeOut, CommandType commandType, string comment)
        {
            // Exceptions are logged by default.
            return ExecuteCommand(commandStatement, parameters, commandTimeOut, commandType, comment, true);
        }

        /// <summary>
        /// Executes a database command
        /// </summary>
        public abstract int ExecuteCommand(string commandStatement, DatabaseParameters parameters, TimeSpan commandTimeOut, string comment, bool logException);

        /// <summary>
        /// Executes a database command
        /// </summary>
        public abstract int ExecuteCommand(string commandStatement, DatabaseParameters parameters, TimeSpan commandTimeOut, CommandType commandType, string comment, bool logException);

        /// <summary>
        /// Creates a VendorParameter that must be added to a DatabaseParameters collection afterwards before filling in the value
        /// </summary>
        public abstract DatabaseParameter CreateParameter(string parameterName, string parameterValue);
        /// <summary>
        /// Creates a VendorParameter that must be added to a DatabaseParameters collection afterwards before filling in the value
        /// </summary>
        public abstract DatabaseParameter CreateParameter(string parameterName, int parameterValue);
        /// <summary>
        /// Creates a VendorParameter that must be added to a DatabaseParameters collection afterwards before filling in the value
        /// </summary>
        public abstract DatabaseParameter CreateParameter(string parameterName, long parameterValue);
        /// <summary>
        /// Creates a VendorParameter that must be added to a DatabaseParameters collection afterwards before filling in the value
        /// </summary>
        public abstract DatabaseParameter CreateParameter(string parameterName, long parameterValue, byte size, byte scale);
        /// <summary>
        /// Creates a VendorParameter that must be added to a DatabaseParameters collection afterwards before filling in the value
        /// </summary>
        public abstract DatabaseParameter CreateParameter(string parameterName, decimal parameterValue, byte size, byte scale);
        /// <summary>
        /// Creates a VendorParameter that must be added to a DatabaseParameters collection afterwards before filling in the value
        /// </summary>
        public abstract DatabaseParameter CreateParameter(string parameterName, DateTime parameterValue);
        /// <summary>
        /// Creates a VendorParameter that must be added to a DatabaseParameters collection afterwards before filling in the value
        /// </summary>
        public abstract DatabaseParameter CreateParameter(string parameterName, object parameterValue, ColumnDefinition columnDefinition);

        /// <summary>
        /// Creates a VendorParameter that must be added to a DatabaseParameters collection afterwards before filling in the value used in jokering SQL like filters
        /// </summary>
        public abstract DatabaseParameter CreateLikeFilterParameter(string parameterName, string parameterValue);

        /// <summary>
        /// Takes an errormessage as produced by the database and tries to convert it into RalreRaException
        /// </summary>
        public void ConvertErrorMessageToException(string errorMessage)
        {
            // Every field starts empty, so if parsing fails, the thrown exception still carries
            // empty parameters rather than null.
            string cardId = string.Empty;
            string userLogonName = string.Empty;
            string elementId = string.Empty;
            string fieldName = string.Empty;
            // Matching ignores case, but the split below works on the original message, so the
            // extracted values keep their case.
            string stackTrace = errorMessage.ToUpperInvariant();
            // The known markers are tested in a fixed order, and the first match wins. This method
            // always throws and never returns normally.
            if (stackTrace.Contains("MINNOOFVALUES_CONSTRAINT"))
            {
                Exception innerException = null;
                try
                {
                    // Expects a "|"-separated message with the marker first, for example
                    // "MINNOOFVALUES_CONSTRAINT|12|34|FTITLE" gives cardId 12, elementId 34 and
                    // fieldName FTITLE. Empty segments are removed, so an empty field moves the
                    // later values one place.
                    string[] parts = errorMessage.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    cardId = parts[1];
                    elementId = parts[2];
                    fieldName = parts[3];
                    innerException = new RalreRaInvalidOperationException("After deleting the card " + elementId + " there are not enough values left on card " + cardId + " for field '" + fieldName + "'.");
                }
                catch { }
                // The outer exception is always thrown, even when parsing failed, so callers
                // always see the same exception type for this marker.
                NotEnoughValuesException notEnoughValuesException = new NotEnoughValuesException(innerException, fieldName);
                notEnoughValuesException.SetParameter("object", cardId);
                notEnoughValuesException.SetParameter("value", elementId);
                notEnoughValuesException.SetParameter("field", fieldName);
                throw notEnoughValuesException;
            }
            else if (stackTrace.Contains("CARD_IS_IN_USE"))
            {
                Exception innerException = null;
                try
                {
                    // Uses the same layout as above: marker, cardId, elementId, fieldName.
                    string[] parts = errorMessage.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    cardId = parts[1];
                    elementId = parts[2];
                    fieldName = parts[3];
                    innerException = new RalreRaInvalidOperationException("The card " + elementId + " is referenced on the card " + cardId + " and field '" + fieldName + "'.");
                }
                catch { }
                // Only this branch and the user branches below throw ObjectStillInUseException.
                // Callers can tell them apart by the parameter names that are set.
                ObjectStillInUseException inUseException = new ObjectStillInUseException(innerException);
                inUseException.SetParameter("object", cardId);
                inUseException.SetParameter("value", elementId);
                inUseException.SetParameter("field", fieldName);
                throw inUseException;
            }
            else if (stackTrace.Contains("USER_USED_ON_BASELINE"))
            {
                Exception innerException = null;
                string baseline = string.Empty;
                string cardRenditions = string.Empty;
                try
                {
                    // Layout: marker, userLogonName, baseline, card renditions.
                    string[] parts = errorMessage.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    userLogonName = parts[1];
                    baseline = parts[2];
                    cardRenditions = parts[3];
                    innerException = new RalreRaInvalidOperationException("The user '" + userLogonName + "' is referenced as author on baseline '" + baseline + "'");
                }
                catch { }
                // The renditions value is exposed under the parameter name "baselineCardId".
                ObjectStillInUseException inUseException = new ObjectStillInUseException(innerException);
                inUseException.SetParameter("object", userLogonName);
                inUseException.SetParameter("baseline", baseline);
                inUseException.SetParameter("baselineCardId", cardRenditions);
                throw inUseException;
            }
            else if (stackTrace.Contains("USER_USED_ON_EVENT"))
            {
                Exception innerException = null;
                string eventId = string.Empty;
                try
                {
                    // Layout: marker, userLogonName, eventId.
                    string[] parts = errorMessage.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    userLogonName = parts[1];
                    eventId = parts[2];
                    innerException = new RalreRaInvalidOperationException("The user '" + userLogonName + "' is referenced on event '" + eventId + "'");
                }
                catch { }
                ObjectStillInUseException inUseException = new ObjectStillInUseException(innerException);
                inUseException.SetParameter("object", userLogonName);
                inUseException.SetParameter("eventId", eventId);
                throw inUseException;
            }
            else if (stackTrace.Contains("USER_USED_ON_BACKGROUNDTASK"))
            {
                Exception innerException = null;
                string taskId = string.Empty;
                try
                {
                    // Layout: marker, userLogonName, taskId.
                    string[] parts = errorMessage.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    userLogonName = parts[1];
                    taskId = parts[2];
                    innerException = new RalreRaInvalidOperationException("The user '" + userLogonName + "' is referenced on background task " + taskId);
                }
                catch { }
                ObjectStillInUseException inUseException = new ObjectStillInUseException(innerException);
                inUseException.SetParameter("object", userLogonName);
                inUseException.SetParameter("taskId", taskId);
                throw inUseException;
            }
            else // not recognized, so we include the message
            {
                // Unrecognised messages are passed through unchanged inside a
                // SystemFailureException.
                throw new SystemFailureException(errorMessage);
            }
        }

        /// <summary>
        /// Translates the .NET database parameter collection into a .NET dictionary
        /// </summary>
        protected IDictionary<string, object> ParametersToDictionary(DatabaseParameters parameters)
        {
            // A duplicate ParameterName throws ArgumentException from Dictionary.Add.
            IDictionary<string, object> dictionary = new Dictionary<string, object>();
            foreach (DatabaseParameter databaseParameter in parameters)
            {
                dictionary.Add(databaseParameter.ParameterName, databaseParameter.Parameter.Value);
            }
            return dictionary;
        }
        /// <summary>
        /// Validates the ADO.NET DataColumnCollection. Mainly to verify the order of columns
        /// </summary>
        public static void ValidateColumnCollection(DataColumnCollection actualColumnCollection, List<string> expectedColumns)
        {
            // Column order matters. The joined names are compared as one string first, for example
            // "A, B" against "A, B".
            List<string> actualColumns = new List<string>(actualColumnCollection.Cast<DataColumn>().Select(x => x.ColumnName));
            string expectedColumnNames = string.Join(", ", expectedColumns);
            string actualColumnNames = string.Join(", ", actualColumns);
            // An empty result set is reported separately so the message lists only the expected
            // columns.
            if (actualColumns.Count == 0)
                throw new SystemFailureException("ResultSet contains no columns. Expecting the following columns: " + expectedColumnNames);
            // Fewer columns than expected is always a failure, even if the names overlap.
            if (actualColumns.Count < expectedColumns.Count)
                throw new SystemFailureException("ResultSet contains unexpected number of columns [actual:" + actualColumnNames + ", expected:" + expectedColumnNames + "]");
            // The fast path is an exact match in name and order. Extra or reordered columns fall
            // through to the name-presence check below, so the order is not enforced after that.
            if (actualColumnNames == expectedColumnNames)
                return;
            // except if the expectedColumns contains something not in the actualColumns trigger exception
            if (expectedColumns.Any(column => false == actualColumns.Contains(column)))
                throw new SystemFailureException("ResultSet contains unexpected columns [actual:" + actualColumnNames + ", expected:" + expectedColumnNames + "]");
        }

        /// <summary>
        /// Validates the ADO.NET DataSet. With first parameter <paramref name="dataSet"/> and returns DataColumnCollection and DataRowCollection.
        /// </summary>
        /// <param name="dataSet">ADO.NET dataset as a result of an ExecuteQuery that must have at most one table.</param>
        /// <param name="columns">DataColumnCollection of the dataset on success, null otherwise.</param>
        /// <param name="rows">DataRowCollection of the dataset on success, null otherwise.</param>
        public static bool ValidateDataSet(DataSet dataSet, out DataColumnCollection columns, out DataRowCollection rows)
        {
            // Both out values stay null whenever false is returned or an exception is thrown.
            columns = null;
            rows = null;
            // No table means no result, which is treated like an empty result and not as an error.
            if (dataSet.Tables.Count == 0)
                return false;
            // Only single-result queries are supported here. Multiple tables are a hard failure.
            if (dataSet.Tables.Count > 1)
                throw new SystemFailureException("DataSet returns more than 1 table");
            // A table with no rows returns false, so callers cannot tell "no rows" from "no
            // table".
            if (dataSet.Tables[0].Rows.Count == 0)
            {
                return false;
            }
            columns = dataSet.Tables[0].Columns;
            rows = dataSet.Tables[0].Rows;
            return true;
        }
    }
}
