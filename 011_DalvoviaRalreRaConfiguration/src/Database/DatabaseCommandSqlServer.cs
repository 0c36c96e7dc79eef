using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Configuration.Database
{
    /// <summary>
    /// Class <c>DatabaseCommandSqlServer</c> models a object to get and set compressed blobs through streams MSSQL ADO.
    /// </summary>
    public class DatabaseCommandSqlServer : DatabaseCommand
    {
        /// <summary>
        /// The case-sensitive collation keeps the string temp table's comparisons case-sensitive,
        /// whatever the database default is.
        /// </summary>
        private const string CollationName = "SQL_Latin1_General_CP1_CS_AS";

        private const string ListParameterName = "@list";

        private const int LogicalIdSize = 335;

        /// <summary>
        /// This limit counts the whole query text plus the list, and stops list building before it
        /// is reached.
        /// </summary>
        private const int SqlMaxInBoundary = 15000;

        private const byte DecimalTableSize = 10;

        private enum TempTableType
        {
            String,
            Number
        }
        /// <summary>ProtectedProperty <c>DatabaseConfigurationSqlServer</c>Database Configuration containing MSSQL specifics</summary>
        protected DatabaseConfigurationSqlServer DatabaseConfigurationSqlServer { get; }
        /// <summary>Constructor</summary>
        /// <param name="databaseConfiguration">Database Configuration containing MSSQL specifics</param>
        internal DatabaseCommandSqlServer(DatabaseConfigurationSqlServer databaseConfiguration) : base(databaseConfiguration)
        {
            this.DatabaseConfigurationSqlServer = databaseConfiguration;
        }
        /// <summary>Method <c>ReplaceParametersInCommandText</c> formats the query using named parameters and parameter values to construct a string query that
        /// contains the parameter values as literals.</summary>
        /// <param name="commandText">original query statement, (contains named parameters)</param>
        /// <param name="parameters">parameter data set collected by RalreRa - contains named parameters and their data</param>
        /// <returns>Returns a formatted query, data will be inserted as literals.</returns>
        public override string ReplaceParametersInCommandText(string commandText, DatabaseParameters parameters)
        {
            string resultCommandText = NormalizeCommandText(commandText, false);

            // Parameters are replaced from last to first, so a later name such as @Id10 is
            // replaced before a shorter prefix like @Id1 could clobber it. This only holds when
            // longer names were added after shorter ones. The output is only for logging, and
            // values are quoted without escaping.
            for (int parameterIndex = parameters.List.Count - 1; parameterIndex >= 0; parameterIndex--)
            {
                SqlParameter sqlParameter = (SqlParameter)parameters.List[parameterIndex].Parameter;
                // Decimal values are inserted bare and all other types inside single quotes, so
                // the logged text reads like a literal SQL statement.
                if (sqlParameter.SqlDbType == SqlDbType.Decimal)
                {
                    resultCommandText = resultCommandText.Replace(sqlParameter.ParameterName, Convert.ToString(sqlParameter.Value, CultureInfo.InvariantCulture));
                }
                else
                {
                    resultCommandText = resultCommandText.Replace(sqlParameter.ParameterName, "'" + Convert.ToString(sqlParameter.Value, CultureInfo.InvariantCulture) + "'");
                }
            }
            return resultCommandText;
        }
        /// <summary>Method <c>AppendSecurityPart</c> security check, the method fills the where query part with a username related check, only cards with the userRights from the current logged in user are allowed as results.
        ///The String builder 'securityRights' contains the sql IN clause to filter the security.  </summary>
        /// <param name="whereQueryPart">where query part that needs to be filled</param>
        /// <param name="columnName">MSSQL: using correlated subquery instead of join because of High-Perf security drop. Also using ISNULL(X,’N') because of issue in SQL2005 performance with IF EXIST</param>
        /// <param name="userRights">collection of userrights</param>
        public override void AppendSecurityPart(WhereQueryPart whereQueryPart, string[] columnName, LOVValues userRights)
        {
            StringBuilder additionalClause = new StringBuilder();
            // Every column in columnName is tied to dv1.card_id, so each given column must hold
            // the same card id for a row to match.
            for (int columnIndex = 0; columnIndex < columnName.Length; columnIndex++)
            {
                additionalClause.Append(" and dv1.card_id = " + columnName[columnIndex] + " ");
            }
            if (whereQueryPart.Length > 0)
            {
                whereQueryPart.AppendLine();
                whereQueryPart.Append("and ");
            }
            // With no user rights, a card passes only when it has no READ-ACCESS value at all.
            // isnull turns the missing 'N' row into 'Y'.
            if (userRights.Count == 0)
            {
                whereQueryPart.Append("isnull((select top 1 'N' from " + SchemaName + ".domain_values dv1 with (readcommitted) where dv1.field_id = @FReadAccess ");
                whereQueryPart.Append(additionalClause.ToString());
                whereQueryPart.AppendLine(" ),'Y')='Y' ");
            }
            else
            {
                // A card with no READ-ACCESS value passes. Otherwise it passes only if one of its
                // READ-ACCESS values is among the user's right ids.
                whereQueryPart.Append("(case when isnull((select top 1 'N' from " + SchemaName + ".domain_values dv1 with (readcommitted) where dv1.field_id = @FReadAccess ");
                whereQueryPart.Append(additionalClause.ToString());
                whereQueryPart.AppendLine(" ),'Y')='Y' then 'Y' ");
                whereQueryPart.Append("else isnull((select top 1 'Y' from " + SchemaName + ".domain_values dv1 with (readcommitted) where dv1.field_id = @FReadAccess ");
                whereQueryPart.Append(additionalClause.ToString());
                whereQueryPart.Append("and dv1.value in (");
                StringBuilder securityRights = new StringBuilder();
                foreach (LOVValue userRight in userRights)
                {
                    if (securityRights.Length > 0)
                    {
                        securityRights.Append(", ");
                    }
                    // Right ids are written as bare literals into the IN list, not as parameters.
                    securityRights.Append(userRight.Id);
                }
                whereQueryPart.Append(securityRights.ToString());
                whereQueryPart.AppendLine(")),'N')end) = 'Y' ");
            }
            // @FReadAccess is added on every call. Calling this twice on the same where part adds
            // the parameter twice.
            whereQueryPart.DatabaseParameters.Add(CreateParameter("@FReadAccess", ProjectConfiguration.Current.GetFieldDefinition("READ-ACCESS").Id));
        }
        /// <summary>Method <c>Rename</c> updates the element name of the card.</summary>
        /// <param name="cardValue">cardValue</param>
        /// <param name="newElementName">newElementName/</param>
        public override void Rename(CardValue cardValue, string newElementName)
        {
            StringBuilder query = new StringBuilder();
            try
            {
                query.AppendLine("update " + DatabaseConfiguration.SchemaName + ".card ");
                query.AppendLine("set is_name=@Element where card_id = @CardId ");
                DatabaseParameters parameters = new DatabaseParameters();
                parameters.Add(CreateParameter("@Element", newElementName));
                parameters.Add(CreateParameter("@CardId", cardValue.Id));
                ExecuteCommand(query.ToString(), parameters, "Rename");
            }
            catch (SqlException ex)
            {
                // Server error 2601 is a duplicate key on a unique index. Here it means another
                // card already has this name.
                if (ex.Number == DatabaseConfigurationSqlServer.DuplicateValueOnIndexException)
                {
                    throw new ObjectAlreadyExistException(ex, newElementName);
                }
                throw;
            }
        }
        #region Stream
        /// <summary>Method <c>CreateStream</c>MSSQL: if the blobcolumnvalue is null, streamreader.read will wait till the end of the blob is reached.
        ///MSSQL: create from the query-plan of the original sql-statement with a leaf-operation table-valued-function is implemented with different problems on different hardware.
        ///We apply the 2 steps provided by PSS as replacement: Select PTR to uncompressed object, Stream the uncompressed object</summary>
        /// <param name="tableDefinition"></param>
        /// <param name="blobColumnDefinition"></param>
        /// <param name="idColumnDefinition"></param>
        /// <param name="id"></param>
        public override DatabaseStream CreateStream(TableDefinition tableDefinition, ColumnDefinition blobColumnDefinition, ColumnDefinition idColumnDefinition, object id)
        {
            TimerToken logToken = LogService.TimerBegin("Getting blob for: " + id);
            try
            {
                // The length is read first through a separate query and connection, so the
                // returned stream can report its size. If the row is missing, the length is 0.
                long fileLength = GetStreamSize(tableDefinition, blobColumnDefinition, idColumnDefinition, id);
                string queryString = "select " + blobColumnDefinition.Name + " from " + SchemaName + "." + tableDefinition.Name + " with (readcommitted) where " + idColumnDefinition.Name + " = @Id";
                queryString = NormalizeCommandText(queryString, true);
                // The reader uses its own connection, which is handed to DatabaseStream on
                // success. The caller must dispose that stream to close the connection. On a null
                // or missing blob, both are closed here and null is returned.
                SqlConnection sqlConnectionForBlob = this.DatabaseConfigurationSqlServer.GenerateConnection(true);
                SqlCommand sqlCommandForBlob = null;
                SqlDataReader dataReader = null;
                try
                {
                    sqlCommandForBlob = InitializeSQLCommand(queryString, sqlConnectionForBlob, this.DatabaseConfiguration.CommandTimeOut);
                    sqlCommandForBlob.Parameters.Add(CreateParameter("@Id", id, idColumnDefinition).Parameter);
                    // SequentialAccess streams the column instead of loading the whole blob into
                    // memory, so column 0 must be read in order.
                    dataReader = sqlCommandForBlob.ExecuteReader(CommandBehavior.SequentialAccess);
                    // HasRows is actually equivalent to checking whether our result set is empty or not, but lower in the SqlServer Call Stack.
                    if (dataReader.HasRows)
                    {
                        // Read moves to the first row.
                        dataReader.Read();
                        // IsDBNull says whether an object in the current row is missing.
                        if (!dataReader.IsDBNull(0))
                        {
                            return new DatabaseStream(sqlConnectionForBlob, new SqlServerStream(dataReader, 0, fileLength));
                        }
                    }
                    dataReader.Close();
                    sqlConnectionForBlob.Close();
                    return null;
                }
                catch
                {
                    dataReader?.Close();
                    sqlCommandForBlob?.Dispose();
                    sqlConnectionForBlob.Close();
                    throw;
                }
            }
            finally
            {
                LogService.TimerEnd(logToken);
            }
        }
        /// <summary>Method <c>SetStream</c>Setting blob with a stream. Using a buffer to write the stream. Varying the buffer size causes different types of performance. Stream position 0 is mandatory for correct insert sequence.</summary>
        /// <param name="tableDefinition"></param>
        /// <param name="blobColumnDefinition"></param>
        /// <param name="sizeColumnDefinition"></param>
        /// <param name="idColumnDefinition"></param>
        /// <param name="id"></param>
        /// <param name="inStream"></param>
        /// <param name="commandTimeOut"></param>
        public override void SetStream(TableDefinition tableDefinition, ColumnDefinition blobColumnDefinition, ColumnDefinition sizeColumnDefinition, ColumnDefinition idColumnDefinition, object id, Stream inStream, TimeSpan commandTimeOut)
        {
            LogService.Debug("Setting blob for: " + id);
            TimerToken logToken = LogService.TimerBegin("Setting blob for: " + id);
            try
            {
                // Each chunk sent to the blob's .write is at most MaxVarSize bytes, so memory per
                // round trip stays bounded.
                const int MaxVarSize = 10484160;
                using (SqlConnection sqlConnection = this.DatabaseConfigurationSqlServer.GenerateConnection(true))
                {
                    // The blob column must be non-null before .write can append to it.
                    // InitializeStream sets a null value to 0x0 first.
                    InitializeStream(sqlConnection, tableDefinition, blobColumnDefinition, idColumnDefinition, id, commandTimeOut);
                    // Reading must start at position 0 so the chunk offsets line up with the
                    // stored bytes. The position is reset again afterwards for the caller.
                    inStream.Position = 0;
                    BinaryReader reader = new BinaryReader(inStream);
                    long fileLength = reader.BaseStream.Length;
                    int offset = 0;
                    // .write(@Bytes, @Offset, null) overwrites from @Offset to the end of the
                    // value. Chunk by chunk, this replaces the stored content with the stream's
                    // bytes.
                    string queryString = "update " + SchemaName + "." + tableDefinition.Name + " set " + blobColumnDefinition.Name + ".write(@Bytes, @Offset, null) where " + idColumnDefinition.Name + " = @Id";
                    queryString = NormalizeCommandText(queryString, true);
                    using (SqlCommand sqlCommand = InitializeSQLCommand(queryString, sqlConnection, commandTimeOut))
                    {
                        SqlParameter commandParamBytes = sqlCommand.Parameters.Add("@Bytes", SqlDbType.Binary, MaxVarSize);
                        SqlParameter commandParamOffset = sqlCommand.Parameters.Add("@Offset", SqlDbType.Int);
                        sqlCommand.Parameters.Add(CreateParameter("@Id", id, idColumnDefinition).Parameter);
                        byte[] buffer = reader.ReadBytes(MaxVarSize);
                        // An empty stream sends no chunks. The column then keeps what
                        // InitializeStream left, and the size column is set to 0.
                        while (buffer.Length > 0)
                        {
                            commandParamBytes.Value = buffer;
                            commandParamOffset.Value = offset;
                            sqlCommand.ExecuteNonQuery();
                            // The offset moves forward by the bytes actually read. For example, 25
                            // MB is sent as chunks at 0, 10484160 and 20968320. @Offset is an int,
                            // so values past int.MaxValue overflow.
                            offset += buffer.Length;
                            buffer = reader.ReadBytes(MaxVarSize);
                        }
                    }
                    if (sizeColumnDefinition != null)
                    {
                        SetStreamSize(sqlConnection, tableDefinition, sizeColumnDefinition, idColumnDefinition, id, fileLength, commandTimeOut);
                    }
                    inStream.Position = 0;
                    sqlConnection.Close();
                }
            }
            finally
            {
                LogService.TimerEnd(logToken);
            }
        }
        #endregion Stream
        #region List parameters
        /// <summary>Method <c>AppendListToNumberTable</c> </summary>
        /// <param name="databaseQuery"></param>
        /// <param name="columnName"></param>
        /// <param name="tableAlias"></param>
        public override void AppendListToNumberTable(DatabaseQuery databaseQuery, string columnName, string tableAlias)
        {
            AppendListToValuesTable(databaseQuery, columnName, tableAlias, TempTableType.Number);
        }
        /// <summary>Method <c>FillListParameters</c> </summary>
        /// <param name="databaseQuery"></param>
        /// <param name="cardIds"></param>
        /// <param name="questionSet"></param>
        public override void FillListParameters(DatabaseQuery databaseQuery, List<long> cardIds, out List<long> questionSet)
        {
            StringBuilder listBuilder = new StringBuilder();
            int totalLength = databaseQuery.Query.Length;
            int sourceCount = cardIds.Count;
            int appendCounter = 0;
            questionSet = new List<long>();
            for (int i = 0; i < sourceCount; i++)
            {
                long cardId = cardIds[i];
                string cardIdString = cardId.ToString(CultureInfo.InvariantCulture);
                if (!AppendValueToListParameters(listBuilder, ref totalLength, cardIdString))
                {
                    break;
                }
                questionSet.Add(cardId);
                appendCounter++;
            }
            // Only the ids that fit are removed from the caller's list. The caller repeats with
            // the shortened list until it is empty, and questionSet holds exactly this batch.
            cardIds.RemoveRange(0, appendCounter);
            AppendListParameters(databaseQuery, new StringBuilder[] { listBuilder });
        }
        /// <summary>Method <c>AppendListToStringTable</c> </summary>
        /// <param name="databaseQuery"></param>
        /// <param name="columnName"></param>
        /// <param name="tableAlias"></param>
        public override void AppendListToStringTable(DatabaseQuery databaseQuery, string columnName, string tableAlias)
        {
            AppendListToValuesTable(databaseQuery, columnName, tableAlias, TempTableType.String);
        }
        /// <summary>Method <c>FillListParameters</c> </summary>
        /// <param name="databaseQuery"></param>
        /// <param name="logicalIds"></param>
        /// <param name="questionSet"></param>
        /// <exception cref="ObjectTooLongException"></exception>
        public override void FillListParameters(DatabaseQuery databaseQuery, List<string> logicalIds, out List<string> questionSet)
        {
            StringBuilder listBuilder = new StringBuilder();
            int totalLength = databaseQuery.Query.Length;
            int sourceCount = logicalIds.Count;
            int appendCounter = 0;
            questionSet = new List<string>();
            for (int i = 0; i < sourceCount; i++)
            {
                string logicalId = logicalIds[i];
                // Each value must fit the nvarchar(LogicalIdSize) column of the temporary string
                // table. A longer id is refused here rather than being cut off or failing on the
                // server.
                if (logicalId.Length > LogicalIdSize)
                {
                    throw new ObjectTooLongException("logicalId", logicalId, (LogicalIdSize).ToString(CultureInfo.InvariantCulture));
                }
                if (!AppendValueToListParameters(listBuilder, ref totalLength, logicalId))
                {
                    break;
                }
                questionSet.Add(logicalId);
                appendCounter++;
            }
            // Only the logical ids that fit are removed, so the caller can call again with the
            // remainder. If an id is too long, the exception is thrown before any id is removed.
            logicalIds.RemoveRange(0, appendCounter);
            AppendListParameters(databaseQuery, new StringBuilder[] { listBuilder });
        }
        /// <summary>Method <c>InitializeStringBuilderList</c> </summary>
        /// <returns>Array of StingBuilders with the number of StringBuilders in the array for reflecting the parameter lists.</returns>
        public override StringBuilder[] InitializeStringBuilderList()
        {
            // One builder is created per configured list. AppendListParameters reads only the
            // first one.
            StringBuilder[] lists = new StringBuilder[this.DatabaseConfigurationSqlServer.TotalNumberOfLists];
            for (int i = 0; i < this.DatabaseConfigurationSqlServer.TotalNumberOfLists; i++)
            {
                lists[i] = new StringBuilder();
            }
            return lists;
        }
        /// <summary>Method <c>AppendValueToListParameters</c> </summary>
        /// <param name="list"></param>
        /// <param name="totalLength"></param>
        /// <param name="value"></param>
        /// <returns>If true, the item was added, false otherwise.</returns>
        public bool AppendValueToListParameters(StringBuilder list, ref int totalLength, string value)
        {
            // Refuses the value when separator plus value would reach SqlMaxInBoundary (15000),
            // counted from the query length. Example: totalLength 14990, separator length 1 and a
            // 9-character id give 15000, so the id is refused. The caller then stops and keeps the
            // rest for a later batch.
            if (totalLength + DefaultListSeparatorLength + value.Length >= SqlMaxInBoundary)
            {
                return false;
            }
            // A "|" is written before every value, even the first, so the built list always starts
            // with "|". AppendListParameters trims it before binding.
            list.Append("|");
            totalLength = totalLength + DefaultListSeparatorLength;
            list.Append(value);
            totalLength = totalLength + value.Length;
            return true;
        }
        /// <summary>AppendListParameters</summary>
        /// <param name="databaseQuery"></param>
        /// <param name="lists"></param>
        public override void AppendListParameters(DatabaseQuery databaseQuery, StringBuilder[] lists)
        {
            bool found = false;
            // Only the first builder is used, because this layout binds a single "|"-separated
            // @list value. Any other builders in the array are ignored.
            string list = lists.First().ToString(); // SQL avoids the split function by only having 1 list that is passed as before using the <list> variable
            string parameterName = ListParameterName;

            if (databaseQuery.From.DatabaseParameters.TryGetValue(ListParameterName, out DatabaseParameter fromParameter))
            {
                found = true;
                // An empty list leaves the parameter at its earlier value instead of binding an
                // empty string.
                if (list != string.Empty)
                {
                    // Strips the leading separator so string_split yields no empty first row. For
                    // example, "|12|34" becomes "12|34".
                    fromParameter.Parameter.Value = list.TrimStart("|".ToCharArray());
                }
            }
            if (databaseQuery.Where.DatabaseParameters.TryGetValue(ListParameterName, out DatabaseParameter whereParameter))
            {
                found = true;
                if (list != string.Empty)
                {
                    whereParameter.Parameter.Value = list.TrimStart("|".ToCharArray());
                }
            }
            // The list must be bound in FROM or WHERE. If neither part holds @list, the query
            // cannot run, so the query is logged and the call fails early.
            if (!found)
            {
                LogService.Error(databaseQuery.Query);
                throw new SystemFailureException($"Missing parameter '{parameterName}' in FROM or WHERE-clause");
            }
        }
        #endregion List parameters
        #region Command methods
        /// <summary>Method <c>ExecuteQuery</c>. </summary>
        /// <param name="query">query-string holding the query</param>
        /// <param name="result">result dataset to fill</param>
        /// <param name="parameters">list of parameters</param>
        /// <param name="commandTimeOut">time-out for the performed action</param>
        /// <param name="comment">comment or caller to use in logging</param>
        /// <param name="logException">specify if exceptions should be logged in this method. in some cases it may be caught in the caller method</param>
        /// <returns>int with the affected rows.</returns>
        public override int ExecuteQuery(string query, DataSet result, DatabaseParameters parameters, TimeSpan commandTimeOut, string comment, bool logException)
        {
            QueryToken logToken = null;
            int affectedRows;
            using (SqlConnection sqlConnection = this.DatabaseConfigurationSqlServer.GenerateConnection(true))
            {
                try
                {
                    // The lock_timeout prefix bounds how long the statement waits on locks. A
                    // timeout then raises error 1222, which is mapped to ObjectInUseException
                    // below.
                    string normalizedCommandText = NormalizeCommandText(query, true);
                    logToken = LogService.QueryBegin(comment, ReplaceParametersInCommandText(normalizedCommandText, parameters));
                    logToken.Parameters = ParametersToDictionary(parameters);
                    using (var sqlCommand = InitializeSQLCommand(normalizedCommandText, sqlConnection, commandTimeOut))
                    {
                        foreach (DatabaseParameter parameter in parameters)
                        {
                            sqlCommand.Parameters.Add((SqlParameter)parameter.Parameter);
                        }
                        try
                        {
                            affectedRows = FillDataSet(sqlCommand, result);
                            logToken.AffectedRows = affectedRows;
                        }
                        finally
                        {
                            // Parameters are cleared so the same DatabaseParameter objects can be
                            // added to another SqlCommand later. SqlClient rejects a parameter
                            // that already belongs to another collection.
                            sqlCommand.Parameters.Clear();
                            sqlCommand.Connection = null;
                        }
                    }
                    return affectedRows;
                }
                catch (TimeoutException timeoutException)
                {
                    if (logException)
                    {
                        LogService.Error("{0} failed with: {1}", comment, timeoutException.Message);
                        LogService.ErrorVariables("query", ReplaceParametersInCommandText(query, parameters));
                    }
                    // A client-side TimeoutException is reported as ObjectInUseException, so
                    // callers treat it like a lock or deadlock conflict.
                    throw new ObjectInUseException(timeoutException);
                }
                catch (SqlException ex)
                {
                    if (logException)
                    {
                        LogService.Error("{0} failed with [ErrorNr:{1}]: {2}", comment, ex.Number, ex.Message);
                        LogService.ErrorVariables("query", ReplaceParametersInCommandText(query, parameters));
                    }
                    switch (ex.Number)
                    {
                        // 207 and 208 are invalid column or object name errors. They are reported
                        // as a configuration mismatch between the product and the database schema.
                        case DatabaseConfigurationSqlServer.InvalidColumnException:
                        case DatabaseConfigurationSqlServer.InvalidDatabaseObjectException:
                            throw new DatabaseConfigurationInvalidColumnException(ex.Message);
                        // -2 is a client timeout. The other numbers cover lock timeouts,
                        // deadlocks, latch waits and memory grant waits. All of them are reported
                        // as ObjectInUseException so callers can retry or report the record as
                        // busy.
                        case DatabaseConfigurationSqlServer.TimeOutException:
                        case DatabaseConfigurationSqlServer.BufferLatchTimeOutContinueWaitingException:
                        case DatabaseConfigurationSqlServer.BufferLatchTimeOutException:
                        case DatabaseConfigurationSqlServer.LockOutOfResourceException:
                        case DatabaseConfigurationSqlServer.DeadLockVictimException:
                        case DatabaseConfigurationSqlServer.LockTimeOutException:
                        case DatabaseConfigurationSqlServer.NotEnoughResourcesException:
                            throw new ObjectInUseException(ex);
                        default:
                            throw;
                    }
                }
                finally
                {
                    sqlConnection.Close();
                    LogService.QueryEnd(logToken);
                }
            }
        }
        /// <summary>FillDataSet</summary>
        /// <param name="command"></param>
        /// <param name="result"></param>
        private int FillDataSet(SqlCommand command, DataSet result)
        {
            int affectedRows;
            using (var sqlAdapter = new SqlDataAdapter(command))
            {
                affectedRows = sqlAdapter.Fill(result);
            }
            return affectedRows;
        }
        /// <summary>Method <c>ExecuteCommand</c>: the command is executed in a using scope, disposed  after the execution is done.
        ///Do not use this method to retrieve result values, use ExecuteQuery for that.</summary>
        /// <param name="commandStatement">the query string</param>
        /// <param name="parameters">command parameters with values</param>
        /// <param name="commandTimeOut">command time out</param>
        /// <param name="comment"></param>
        /// <param name="logException"></param>
        /// <returns>shows query execution result, integer number of affected rows</returns>
        public override int ExecuteCommand(string commandStatement, DatabaseParameters parameters, TimeSpan commandTimeOut, string comment, bool logException)
        {
            int affectedRows;
            // Unlike ExecuteQuery, the lock timeout prefix is not added here, so the command runs
            // with the connection's current lock timeout.
            QueryToken logToken = LogService.QueryBegin(comment, ReplaceParametersInCommandText(commandStatement, parameters));
            using (SqlConnection sqlConnection = this.DatabaseConfigurationSqlServer.GenerateConnection(true))
            {
                try
                {
                    logToken.Parameters = ParametersToDictionary(parameters);
                    using (var sqlCommand = InitializeSQLCommand(commandStatement, sqlConnection, commandTimeOut))
                    {
                        foreach (DatabaseParameter parameter in parameters)
                        {
                            sqlCommand.Parameters.Add((SqlParameter)parameter.Parameter);
                        }
                        try
                        {
                            affectedRows = sqlCommand.ExecuteNonQuery();
                            logToken.AffectedRows = affectedRows;
                        }
                        finally
                        {
                            sqlCommand.Parameters.Clear();
                            sqlCommand.Connection = null;
                        }
                    }
                    return affectedRows;
                }
                catch (TimeoutException timeoutException)
                {
                    if (logException)
                    {
                        LogService.Error("{0} failed with: {1}", comment, timeoutException.Message);
                        LogService.ErrorVariables("commandStatement", ReplaceParametersInCommandText(commandStatement, parameters));
                    }
                    throw new ObjectInUseException(timeoutException);
                }
                catch (System.Data.SqlTypes.SqlTypeException sqlTypeException)
                {
                    if (logException)
                    {
                        LogService.Error("{0} failed with: {1}", comment, sqlTypeException.Message);
                        LogService.ErrorVariables("commandStatement", ReplaceParametersInCommandText(commandStatement, parameters));
                    }
                    throw;
                }
                catch (SqlException ex)
                {
                    if (logException)
                    {
                        LogService.Error("{0} failed with [ErrorNr:{1}]: {2}", comment, ex.Number, ex.Message);
                        LogService.ErrorVariables("commandStatement", ReplaceParametersInCommandText(commandStatement, parameters));
                    }
                    switch (ex.Number)
                    {
                        case DatabaseConfigurationSqlServer.InvalidColumnException:
                        case DatabaseConfigurationSqlServer.InvalidDatabaseObjectException:
                            throw new DatabaseConfigurationInvalidColumnException(ex.Message);
                        case DatabaseConfigurationSqlServer.TimeOutException:
                        case DatabaseConfigurationSqlServer.BufferLatchTimeOutContinueWaitingException:
                        case DatabaseConfigurationSqlServer.BufferLatchTimeOutException:
                        case DatabaseConfigurationSqlServer.LockOutOfResourceException:
                        case DatabaseConfigurationSqlServer.DeadLockVictimException:
                        case DatabaseConfigurationSqlServer.LockTimeOutException:
                        case DatabaseConfigurationSqlServer.NotEnoughResourcesException:
                            throw new ObjectInUseException(ex);
                        // 547 is a constraint conflict, here read as a row still referenced by
                        // another row.
                        case DatabaseConfigurationSqlServer.ConstraintViolationException:
                            throw new ObjectStillInUseException(ex);
                        default:
                            throw;
                    }
                }
                finally
                {
                    sqlConnection.Close();
                    LogService.QueryEnd(logToken);
                }
            }
        }
        /// <summary>Method <c>ExecuteCommand</c> with a CommandType is not supported for MSSQL.</summary>
        /// <param name="commandStatement"></param>
        /// <param name="parameters"></param>
        /// <param name="commandTimeOut"></param>
        /// <param name="commandType"></param>
        /// <param name="comment"></param>
        /// <param name="logException"></param>
        /// <returns>shows query execution result, integer number of affected rows</returns>
        public override int ExecuteCommand(string commandStatement, DatabaseParameters parameters, TimeSpan commandTimeOut, CommandType commandType, string comment, bool logException)
        {
            throw new NotImplementedException("Specifying the CommandType is not implemented in DatabaseConfigurationSqlServer.");
        }
        #endregion Command methods
        #region Parameter methods
        /// <summary>Method <c>CreateParameter</c> string type parameters</summary>
        /// <param name="parameterName"></param>
        /// <param name="parameterValue"></param>
        /// <returns>Returns a Database parameter</returns>
        public override DatabaseParameter CreateParameter(string parameterName, string parameterValue)
        {
            return new DatabaseParameter(new SqlParameter(parameterName, SqlDbType.NVarChar) { Value = parameterValue }, false);
        }
        /// <summary>Method <c>CreateParameter</c> date type parameters</summary>
        /// <param name="parameterName"></param>
        /// <param name="parameterValue"></param>
        /// <returns>Returns a Database parameter</returns>
        public override DatabaseParameter CreateParameter(string parameterName, DateTime parameterValue)
        {
            return new DatabaseParameter(new SqlParameter(parameterName, SqlDbType.DateTime) { Value = parameterValue }, false);
        }
        /// <summary>Method <c>CreateParameter</c> integer type parameters
        /// defaults to size=10 scale=0</summary>
        /// <param name="parameterName"></param>
        /// <param name="parameterValue"></param>
        /// <returns>Returns a Database parameter</returns>
        public override DatabaseParameter CreateParameter(string parameterName, int parameterValue)
        {
            // Integers are sent as decimal(10,0). Precision 10 keeps the value within the
            // decimal(10) of the number temp table.
            return CreateParameter(parameterName, parameterValue, 10, 0);
        }
        /// <summary>Method <c>CreateParameter</c> integer type parameters
        /// defaults to size=10 scale=0</summary>
        /// <param name="parameterName"></param>
        /// <param name="parameterValue"></param>
        /// <returns>Returns a Database parameter</returns>
        public override DatabaseParameter CreateParameter(string parameterName, long parameterValue)
        {
            return CreateParameter(parameterName, parameterValue, 10, 0);
        }
        /// <summary>Method <c>CreateParameter</c> </summary>
        /// <param name="parameterName"></param>
        /// <param name="parameterValue"></param>
        /// <param name="size"></param>
        /// <param name="scale"></param>
        /// <returns>Returns a Database parameter</returns>
        public override DatabaseParameter CreateParameter(string parameterName, long parameterValue, byte size, byte scale)
        {
            // Precision and scale come from the caller. A value with more digits than the given
            // precision fails when the command runs.
            return new DatabaseParameter(new SqlParameter(parameterName, SqlDbType.Decimal, size) { Value = parameterValue, Precision = size, Scale = scale }, false);
        }
        /// <summary>Method <c>CreateParameter</c> </summary>
        /// <param name="parameterName"></param>
        /// <param name="parameterValue"></param>
        /// <param name="size"></param>
        /// <param name="scale"></param>
        /// <returns>Returns a Database parameter</returns>
        public override DatabaseParameter CreateParameter(string parameterName, decimal parameterValue, byte size, byte scale)
        {
            return new DatabaseParameter(new SqlParameter(parameterName, SqlDbType.Decimal, size) { Value = parameterValue, Precision = size, Scale = scale }, false);
        }
        /// <summary>Method <c>CreateParameter</c>. </summary>
        /// <param name="parameterName">Name of the parameter</param>
        /// <param name="parameterValue">Value of the parameter, could be long or string</param>
        /// <param name="columnDefinition">Provides the parameter size</param>
        /// <exception cref="InvalidParameterException"></exception>
        /// <returns>Formats <paramref name="parameterValue"/> based on type and size in <paramref name="columnDefinition"/>. Supports string and long and returns formatted value in a ready to use Database Parameter</returns>
        public override DatabaseParameter CreateParameter(string parameterName, object parameterValue, ColumnDefinition columnDefinition)
        {
            if (parameterValue == null)
            {
                throw new InvalidParameterException("parameterValue", "null", "value must not be null");
            }
            if ((!(parameterValue is long)) && (!(parameterValue is string)))
            {
                throw new InvalidParameterException("parameterValue", parameterValue.ToString(), "parameterValue must be either string or long");
            }
            if (parameterValue is long)
            {
                long value = (long)parameterValue;
                // Precision comes from the column size with scale 0, so a long id matches the
                // column's decimal type.
                return CreateParameter(parameterName, value, columnDefinition.Size, 0);
            }
            else
            {
                return CreateParameter(parameterName, (string)parameterValue);
            }
        }
        /// <summary>Method <c>CreateLikeFilterParameter</c> creates a string parameter in which the special like-filter characters are escaped.</summary>
        /// <param name="parameterName"></param>
        /// <param name="parameterValue"></param>
        /// <returns>Returns a Database parameter</returns>
        public override DatabaseParameter CreateLikeFilterParameter(string parameterName, string parameterValue)
        {
            var sqlDbparameter = new SqlParameter(parameterName, SqlDbType.NVarChar);
            bool escapeCharacters;
            string escapedFilterValue = EscapeFilterValue(parameterValue, out escapeCharacters);
            sqlDbparameter.Value = escapedFilterValue;
            // Size is set to the escaped length, so the parameter size follows the escaped text,
            // not the raw input.
            sqlDbparameter.Size = escapedFilterValue.Length;
            return new DatabaseParameter(sqlDbparameter, escapeCharacters);
        }
        /// <summary>Method <c>CreateOutputParameter</c> output parameter for MSSQL stored procs</summary>
        /// <param name="parameterName">Name of the parameter</param>
        /// <param name="dbType">Type of the parameter</param>
        /// <param name="size">size of the parameter as defined by MSSQL or other db</param>
        public SqlParameter CreateOutputParameter(string parameterName, SqlDbType dbType, int size)
        {
            SqlParameter result = new SqlParameter(parameterName, dbType, size);
            result.Direction = ParameterDirection.Output;
            return result;
        }
        #endregion Parameter methods
        #region Blob functions
        /// <summary>Method <c>SetStreamSize</c></summary>
        /// <param name="sqlConnection"></param>
        /// <param name="tableDefinition"></param>
        /// <param name="sizeColumnDefinition"></param>
        /// <param name="idColumnDefinition"></param>
        /// <param name="id"></param>
        /// <param name="length"></param>
        /// <param name="commandTimeOut"></param>
        private void SetStreamSize(SqlConnection sqlConnection, TableDefinition tableDefinition, ColumnDefinition sizeColumnDefinition, ColumnDefinition idColumnDefinition, object id, long length, TimeSpan commandTimeOut)
        {
            var parameter = (SqlParameter)CreateParameter("@Length", length, sizeColumnDefinition.Size, sizeColumnDefinition.Scale).Parameter;
            string query = "update " + SchemaName + "." + tableDefinition.Name + " set " + sizeColumnDefinition.Name + " = @Length where " + idColumnDefinition.Name + " = @Id";
            query = NormalizeCommandText(query, true);
            using (var sqlCommand = InitializeSQLCommand(query, sqlConnection, commandTimeOut))
            {
                sqlCommand.Parameters.Add(parameter);
                sqlCommand.Parameters.Add(CreateParameter("@Id", id, idColumnDefinition).Parameter);
                sqlCommand.ExecuteNonQuery();
            }
        }
        /// <summary>Method <c>InitializeStream</c></summary>
        /// <param name="sqlConnection"></param>
        /// <param name="tableDefinition"></param>
        /// <param name="blobColumnDefinition"></param>
        /// <param name="idColumnDefinition"></param>
        /// <param name="id"></param>
        /// <param name="commandTimeOut"></param>
        private void InitializeStream(SqlConnection sqlConnection, TableDefinition tableDefinition, ColumnDefinition blobColumnDefinition, ColumnDefinition idColumnDefinition, object id, TimeSpan commandTimeOut)
        {
            // This table and column pair skips the null-to-0x0 step. A null value there is left
            // null before .write runs.
            if (tableDefinition.Name == "ALL_PAGES" && blobColumnDefinition.Name == "PAGE_FILE")
            {
                // do nothing for huge page_file
            }
            else
            {
                // otherwise it seems to have a technical issue that no data can be sent through the stream
                var sb = new StringBuilder();
                sb.AppendLine($"if exists(select 'Y' from {SchemaName}.{tableDefinition.Name} where {idColumnDefinition.Name} = @Id and {blobColumnDefinition.Name} is null) ");
                sb.AppendLine("   begin ");
                // Old data longer than the new stream is kept, because .write with a null length
                // writes from the offset without first truncating.
                sb.AppendLine($"     update {SchemaName}.{tableDefinition.Name} set {blobColumnDefinition.Name} = 0x0 ");
                sb.AppendLine($"     where {idColumnDefinition.Name} = @Id and {blobColumnDefinition.Name} is null ");
                sb.AppendLine("   end ");
                var queryString = NormalizeCommandText(sb.ToString(), true);
                using (SqlCommand sqlCommand = InitializeSQLCommand(queryString, sqlConnection, commandTimeOut))
                {
                    sqlCommand.Parameters.Add(CreateParameter("@Id", id, idColumnDefinition).Parameter);
                    sqlCommand.ExecuteNonQuery();
                }
            }
        }
        /// <summary>Method <c>GetStreamSize</c></summary>
        /// <param name="tableDefinition"></param>
        /// <param name="blobColumnDefinition"></param>
        /// <param name="idColumnDefinition"></param>
        /// <param name="id"></param>
        private long GetStreamSize(TableDefinition tableDefinition, ColumnDefinition blobColumnDefinition, ColumnDefinition idColumnDefinition, object id)
        {
            string query = "select datalength(" + blobColumnDefinition.Name + ") [LENGTH] from " + SchemaName + "." + tableDefinition.Name + " with (readcommitted) where " + idColumnDefinition.Name + " = @Id";
            DatabaseParameters parameters = new DatabaseParameters();
            parameters.Add(CreateParameter("@Id", id, idColumnDefinition));
            DataSet dataSet = new DataSet();
            ExecuteQuery(query, dataSet, parameters, "GetStreamSize");
            DataRowCollection rows = dataSet.Tables[0].Rows;
            if (rows.Count > 0)
            {
                // datalength is NULL for a null blob. The value is converted as the stored length.
                return IshConverter.ToLong(@"Length", rows[0]["LENGTH"]);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>MSSQL http://msdn.microsoft.com/nl-be/library/ms190256.aspx</summary>
        /// <param name="commandText">the querystring</param>
        /// <param name="addStandardLockTimeOut">normalizing commandtimeout</param>
        /// <returns>normalized command string</returns>
        private string NormalizeCommandText(string commandText, bool addStandardLockTimeOut)
        {
            StringBuilder normalizedCommandTextBuilder = new StringBuilder();
            // The prefix is added only when asked for and the text does not already set a lock
            // timeout, so it is never added twice. Example: a LockTimeOut of 30 seconds gives "set
            // lock_timeout 30000".
            if (!commandText.Contains("set lock_timeout ") & addStandardLockTimeOut)
            {
                normalizedCommandTextBuilder.Append("set lock_timeout ");
                normalizedCommandTextBuilder.AppendLine(((int)this.DatabaseConfigurationSqlServer.LockTimeOut.TotalMilliseconds).ToString(CultureInfo.InvariantCulture));
                normalizedCommandTextBuilder.Append(commandText);
                return normalizedCommandTextBuilder.ToString();
            }
            else
            {
                return commandText;
            }
        }
        #endregion Blob functions
        #region Private methods
        /// <summary>Method <c>InitializeSQLCommand</c></summary>
        /// <param name="commandText"></param>
        /// <param name="sqlConnection"></param>
        /// <param name="commandTimeout"></param>
        private SqlCommand InitializeSQLCommand(string commandText, SqlConnection sqlConnection, TimeSpan commandTimeout)
        {
            return new SqlCommand(commandText, sqlConnection)
            {
                CommandType = CommandType.Text,
                CommandTimeout = (int)commandTimeout.TotalSeconds
            };
        }
        /// <summary>Method <c>EscapeFilterValue</c></summary>
        /// <param name="filterValue"></param>
        /// <param name="escapeCharacters"></param>
        private static string EscapeFilterValue(string filterValue, out bool escapeCharacters)
        {
            // Escape the following special characters with a \_ pattern
            // [] set of chars e.g. [abc]
            // _ a single char
            // https://msdn.microsoft.com/en-us/library/ms179859.aspx
            // http://docs.oracle.com/database/121/SQLRF/ap_flathr.htm#SQLRF55515
            string escapedFilterValue = filterValue;
            escapeCharacters = false;
            // The flag is set when "[" or "_" appears. Only then are backslashes doubled and "["
            // and "_" escaped with "\". The caller must add ESCAPE '\' whenever the flag is true.
            if (filterValue.Contains("["))
            {
                escapeCharacters = true;
            }
            else if (filterValue.Contains("_"))
            {
                escapeCharacters = true;
            }
            if (escapeCharacters)
            {
                // escape the escape character with another escape character
                escapedFilterValue = escapedFilterValue.Replace(@"\", @"\\");
                // escape the special characters with the escape character as well
                escapedFilterValue = escapedFilterValue.Replace(@"[", @"\[");
                escapedFilterValue = escapedFilterValue.Replace(@"_", @"\_");
                LogService.Debug($"The filter value '{filterValue}' is converted to '{escapedFilterValue}'.");
            }
            return escapedFilterValue;
        }
        /// <summary>Method <c>AppendListToValuesTable</c></summary>
        /// <param name="databaseQuery"></param>
        /// <param name="columnName"></param>
        /// <param name="tableAlias"></param>
        /// <param name="tempTableType"></param>
        private void AppendListToValuesTable(DatabaseQuery databaseQuery, string columnName, string tableAlias, TempTableType tempTableType)
        {
            var tableName = (tempTableType == TempTableType.String)
               ? "ISH_INPUT_PARAMETERS_STRING_TABLE"
               : "ISH_INPUT_PARAMETERS_DECIMAL_TABLE";
            var dataType = (tempTableType == TempTableType.String)
               ? string.Format("nvarchar({0}) collate {1}", LogicalIdSize, CollationName)
               : string.Format("decimal({0})", DecimalTableSize);
            var inputTableName = "#" + tableName;
            // The prefix creates a session temp table and fills it by splitting the single @list
            // parameter on "|". The value type and separator must match what FillListParameters
            // builds. string_split needs a SQL Server version and compatibility level that support
            // it.
            databaseQuery.PrefixQuery = $"create table {inputTableName} (value {dataType});\r\ninsert into {inputTableName}\r\nselect * from string_split({ListParameterName}, '|');\r\n";
            string fromClause = $" {inputTableName} {tableAlias} ";
            string whereClause = $"{tableAlias}.value ";

            DatabaseQueryPart fromString = new DatabaseQueryPart(fromClause);
            FromQueryPart fromQueryPart = databaseQuery.From;
            if (fromQueryPart.Length > 0)
            {
                fromQueryPart.Append(", ");
            }
            fromQueryPart.Append(fromString.ToString());
            WhereQueryPart whereQueryPart = databaseQuery.Where;
            if (whereQueryPart.Length > 0)
            {
                whereQueryPart.Append(" and ");
            }
            whereQueryPart.Append(columnName + " = " + whereClause);
            // The parameter starts empty and is filled later by AppendListParameters. If that
            // never runs, string_split gets an empty string and yields one empty-string row.
            fromQueryPart.DatabaseParameters.Add(CreateParameter(ListParameterName, ""));
        }
        #endregion Private methods
    }
}
