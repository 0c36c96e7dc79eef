/*
 * Implements the Oracle side of the database command layer: it builds SQL fragments, runs queries
 * and commands, reads and writes BLOB columns, and creates typed OracleParameter objects. Id-list
 * filtering takes three steps. AppendListToNumberTable or AppendListToStringTable adds an
 * IN-subquery with :listNN placeholders and empty parameters to the WHERE part. FillListParameters
 * then packs as many ids as fit into per-list StringBuilders through AppendValueToListParameters,
 * and AppendListParameters copies that text into the parameters. ExecuteQuery and ExecuteCommand
 * each open their own connection from _databaseConfigurationOracle and close it before returning,
 * and they translate selected Oracle error numbers into application exceptions. CreateStream is
 * the exception: it hands its open connection to the returned DatabaseStream.
 */
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Configuration.Database
{
    /// <summary>
    /// Oracle-specific DatabaseCommand. Every SQL text it builds uses colon-prefixed named
    /// placeholders, and every parameter it creates wraps an OracleParameter;
    /// ReplaceParametersInCommandText and ExecuteQuery/ExecuteCommand cast to OracleParameter and
    /// rely on that.
    /// </summary>
    public class DatabaseCommandOracle : DatabaseCommand
    {
        /// <summary>
        /// The same configuration object passed to the base constructor, kept under its Oracle type
        /// so list counts, maximum parameter length, connection creation and the Oracle
        /// error-number constants can be reached without casting.
        /// </summary>
        private readonly DatabaseConfigurationOracle _databaseConfigurationOracle;

        /// <summary>
        /// Internal, so instances are created only inside this assembly, with an Oracle
        /// configuration that also serves as the base configuration.
        /// </summary>
        internal DatabaseCommandOracle(DatabaseConfigurationOracle databaseConfiguration) : base(databaseConfiguration)
        {
            _databaseConfigurationOracle = databaseConfiguration;
        }


        /// <summary>
        /// <see cref="http://forums.oracle.com/forums/thread.jspa?messageID=9821704" />
        /// </summary>
        public override string ReplaceParametersInCommandText(string commandText, DatabaseParameters parameters)
        {
            // NormalizeCommandText currently returns the text unchanged. In this class the result
            // of this method only feeds log calls; the commands actually executed keep their
            // placeholders and use bound parameters.
            string normalizedCommandText = NormalizeCommandText(commandText);
            // We've to use Count-1 here as if you've a parameter such as "parameter21", replacing parameter1 to the value first, causes lots of damage.
            for (int paraIndex = parameters.List.Count - 1; paraIndex >= 0; paraIndex--)
            {
                // The cast assumes every entry holds an OracleParameter, as the CreateParameter
                // overloads of this class produce.
                var parameter = (OracleParameter)parameters.List[paraIndex].Parameter;
                // Decimal values are inserted bare and all other types are quoted. For example,
                // CardId = 42 (Decimal) and Element = "abc" (Varchar2) turn "where card_id =
                // :CardId and is_name = :Element" into "where card_id = 42 and is_name = 'abc'".
                if (parameter.OracleDbType == OracleDbType.Decimal)
                {
                    normalizedCommandText = normalizedCommandText.Replace(":" + parameter.ParameterName, Convert.ToString(parameter.Value));
                }
                else
                {
                    normalizedCommandText = normalizedCommandText.Replace(":" + parameter.ParameterName, "'" + Convert.ToString(parameter.Value) + "'");
                }
            }
            return normalizedCommandText;
        }

        /// <summary>
        /// Appends where-clause on SQL-query for using security
        /// </summary>
        /// <param name="whereQueryPart">The where query part.</param>
        /// <param name="columnName">The columns for filtering</param>
        /// <param name="userRights">The user read rights</param>
        public override void AppendSecurityPart(WhereQueryPart whereQueryPart, string[] columnName, LOVValues userRights)
        {
            // Builds one " and dv1.card_id = <column> " condition per entry in columnName, so each
            // subquery below is tied to the card ids of the outer query. An empty array leaves the
            // filter empty.
            StringBuilder filter = new StringBuilder();
            for (int i = 0; i < columnName.Length; i++)
            {
                filter.Append(" and dv1.card_id = " + columnName[i] + " ");
            }
            // The connecting "and" is added only when earlier conditions exist, so the security
            // part can be the first or a later condition of the WHERE part.
            if (whereQueryPart.Length > 0)
            {
                whereQueryPart.AppendLine();
                whereQueryPart.Append("and ");
            }

            // The field definition is looked up by the name "READ-ACCESS", and its Id is bound to
            // the FReadAccess placeholders so the subqueries only look at rows for that field.
            IFieldDefinition customFieldDefinition = ProjectConfiguration.Current.GetFieldDefinition("READ-ACCESS");

            // Without user rights, a row passes only when no read-access domain value exists for
            // the card: the select yields 'N' if one exists, and nvl turns "no row" into 'Y'.
            if (userRights.Count == 0)
            {
                /* if no Read-Rights are specified than still give release-draft element read-access */
                whereQueryPart.Append("nvl((select 'N' from domain_values dv1 where rownum=1 and dv1.field_id = :FReadAccess1 ");
                whereQueryPart.Append(filter.ToString());
                whereQueryPart.AppendLine(" ),'Y')='Y' ");
                whereQueryPart.DatabaseParameters.Add(CreateParameter("FReadAccess1", customFieldDefinition.Id));
            }
            else
            {
                // With user rights, the CASE first lets the row pass when the card has no
                // read-access value at all. Otherwise it passes only if one of the card's
                // read-access values is in the user's id list, with nvl turning "no match" into
                // 'N'.
                whereQueryPart.Append("(case when nvl((select 'N' from domain_values dv1 where rownum=1 and dv1.field_id = :FReadAccess1 ");
                whereQueryPart.Append(filter.ToString());
                whereQueryPart.AppendLine(" ),'Y')='Y' then 'Y' ");
                whereQueryPart.Append("else nvl((select 'Y' from domain_values dv1 where rownum=1 and dv1.field_id = :FReadAccess2 ");
                whereQueryPart.Append(filter.ToString());
                whereQueryPart.Append("and dv1.value in (");
                // The user's LOV ids are written into the SQL as a comma-separated literal list,
                // not bound. For ids 5 and 7 the clause ends with "and dv1.value in (5,
                // 7)),'N')end) = 'Y'".
                StringBuilder valueList = new StringBuilder();
                foreach (LOVValue lovValue in userRights)
                {
                    if (valueList.Length > 0)
                    {
                        valueList.Append(", ");
                    }
                    valueList.Append(lovValue.Id);
                }
                whereQueryPart.Append(valueList.ToString());
                whereQueryPart.AppendLine(")),'N')end) = 'Y' ");
                // The same field id is bound under two names because the CASE text uses two
                // distinct placeholders, FReadAccess1 and FReadAccess2.
                whereQueryPart.DatabaseParameters.Add(CreateParameter("FReadAccess1", customFieldDefinition.Id));
                whereQueryPart.DatabaseParameters.Add(CreateParameter("FReadAccess2", customFieldDefinition.Id));
            }
        }

        /// <summary>
        /// Rename CardValue to new CardValue in DB
        /// </summary>
        /// <param name="cardValue"></param>
        /// <param name="newElementName"></param>
        public override void Rename(CardValue cardValue, string newElementName)
        {
            // Renames by updating is_name of the card row whose card_id matches the CardValue id.
            StringBuilder commandStatement = new StringBuilder();
            try
            {
                commandStatement.AppendLine("update card ");
                commandStatement.AppendLine("set is_name=:Element where card_id = :CardId ");
                DatabaseParameters dbParameters = new DatabaseParameters();
                dbParameters.Add(CreateParameter("Element", newElementName));
                dbParameters.Add(CreateParameter("CardId", cardValue.Id));
                // Runs through an ExecuteCommand overload taking only text, parameters and a
                // comment; the overloads in this class rethrow OracleExceptions whose number is
                // not in their switch.
                ExecuteCommand(commandStatement.ToString(), dbParameters, "Rename");
            }
            catch (OracleException oex)
            {
                // An Oracle unique-index violation becomes ObjectAlreadyExistException carrying
                // the requested name; any other OracleException that reaches here is rethrown
                // unchanged.
                if (oex.Number == DatabaseConfigurationOracle.DuplicateValueOnIndexException)
                {
                    throw new ObjectAlreadyExistException(oex, newElementName);
                }
                throw;
            }
        }

        /// <summary>
        /// Appends the where-filter to the specified sql-statement
        /// </summary>
        /// <param name="databaseQuery">The sql-statement</param>
        /// <param name="columnName">The column name</param>
        /// <param name="tableAlias">The table alias</param>
        public override void AppendListToNumberTable(DatabaseQuery databaseQuery, string columnName, string tableAlias)
        {
            // column_value is the column name read from the table function's result through the
            // given alias.
            string returnValueColumnName = tableAlias + ".column_value ";
            WhereQueryPart whereQueryPart = databaseQuery.Where;
            if (whereQueryPart.Length > 0)
            {
                whereQueryPart.AppendLine();
                whereQueryPart.Append(" and ");
            }

            // Appends an IN-subquery that turns the delimited list parameters into rows of numbers
            // through the database function ISHCore.ListToNumberTable, using '|' as separator. The
            // dynamic_sampling hint names the same alias as the table expression.
            whereQueryPart.Append(columnName + " in (select /*+ dynamic_sampling(" + tableAlias + ", 2 ) */ " + returnValueColumnName + " from table(ISHCore.ListToNumberTable(:list01, :list02, :list03, :list04, :list05, :list06, :list07, :list08, :list09, :list10, :list11, :list12, '|')) " + tableAlias + " ) ");
            // Registers one list parameter per configured list (list01, list02, ...) with an empty
            // string value; FillListParameters later overwrites those that receive ids.
            for (int index = 0; index < _databaseConfigurationOracle.TotalNumberOfLists; index++)
            {
                whereQueryPart.DatabaseParameters.Add(CreateParameter(GetListParameterName(index), ""));
            }
        }

        /// <summary>
        /// Packs as many card ids as fit into the list parameters of databaseQuery and moves them
        /// out of cardIds into questionSet. The caller can run the query for questionSet and call
        /// again with the ids still left in cardIds.
        /// </summary>
        public override void FillListParameters(DatabaseQuery databaseQuery, List<long> cardIds, out List<long> questionSet)
        {
            // One builder per configured list; each becomes the text of one :listNN parameter.
            StringBuilder[] lists = InitializeStringBuilderList();
            int nextIndex = 0;
            int cardIdsLength = cardIds.Count;
            // Starts the running length from the query text and passes it by reference so
            // AppendValueToListParameters can add every separator and value it writes.
            int totalLength = databaseQuery.Query.Length;
            int questionSetLength = 0;
            questionSet = new List<long>();
            for (int index = 0; index < cardIdsLength; index++)
            {
                long cardId = cardIds[index];
                string value = cardId.ToString();
                bool appendResult = AppendValueToListParameters(lists, ref totalLength, ref nextIndex, value);
                // The first id that no longer fits stops the loop, so questionSet is always a
                // prefix of cardIds in its original order.
                if (appendResult == false)
                {
                    break;
                }
                questionSet.Add(cardId);
                questionSetLength++;
            }
            // Removes exactly the ids that were packed. For example, with 1000 ids of which 800
            // fit, questionSet holds the first 800 and cardIds keeps the last 200.
            cardIds.RemoveRange(0, questionSetLength);
            // Copies the packed text into the list parameters already registered in the FROM or
            // WHERE part of the query.
            AppendListParameters(databaseQuery, lists);
        }


        /// <summary>
        /// Appends the where-filter to the sql-statement
        /// </summary>
        /// <param name="databaseQuery">The sql-statement</param>
        /// <param name="columnName">The column name</param>
        /// <param name="tableAlias">The table alias</param>
        public override void AppendListToStringTable(DatabaseQuery databaseQuery, string columnName, string tableAlias)
        {
            // Same shape as AppendListToNumberTable, but it calls the string variant
            // ISHCore.ListToStringTableVC255, so the column is compared with text values.
            string returnValueColumnName = tableAlias + ".column_value ";
            WhereQueryPart whereQueryPart = databaseQuery.Where;
            if (whereQueryPart.Length > 0)
            {
                whereQueryPart.AppendLine();
                whereQueryPart.Append("and ");
            }
            whereQueryPart.Append(columnName + " in (select /*+ dynamic_sampling(" + tableAlias + ", 2 ) */ " + returnValueColumnName + " from table(ISHCore.ListToStringTableVC255(:list01, :list02, :list03, :list04, :list05, :list06, :list07, :list08, :list09, :list10, :list11, :list12, '|')) " + tableAlias + " ) ");
            // Adds an empty parameter per configured list, named by GetListParameterName, for
            // AppendListParameters to fill later.
            for (int index = 0; index < _databaseConfigurationOracle.TotalNumberOfLists; index++)
            {
                whereQueryPart.DatabaseParameters.Add(CreateParameter(GetListParameterName(index), ""));
            }
        }

        /// <summary>
        /// String variant of FillListParameters; it packs logical ids the same way and leaves the
        /// unpacked rest in logicalIds.
        /// </summary>
        public override void FillListParameters(DatabaseQuery databaseQuery, List<string> logicalIds, out List<string> questionSet)
        {
            StringBuilder[] lists = InitializeStringBuilderList();
            int nextIndex = 0;
            int logicalIdsLength = logicalIds.Count;
            int totalLength = databaseQuery.Query.Length;
            int questionSetLength = 0;
            questionSet = new List<string>();
            for (int index = 0; index < logicalIdsLength; index++)
            {
                string value = logicalIds[index];
                // A logical id longer than 255 characters throws before anything is removed from
                // logicalIds. Ids packed into the builders earlier in this call stay in
                // logicalIds, because RemoveRange is never reached.
                if (value.Length > 255)
                {
                    throw new ObjectTooLongException("logicalId", value, 255.ToString());
                }

                bool appendResult = AppendValueToListParameters(lists, ref totalLength, ref nextIndex, value);
                if (appendResult == false)
                {
                    break;
                }
                questionSet.Add(value);
                questionSetLength++;
            }
            logicalIds.RemoveRange(0, questionSetLength);
            AppendListParameters(databaseQuery, lists);
        }

        /// <summary>
        /// Creates TotalNumberOfLists empty builders. AppendValueToListParameters treats an empty
        /// builder as an unused list.
        /// </summary>
        public override StringBuilder[] InitializeStringBuilderList()
        {
            StringBuilder[] lists = new StringBuilder[_databaseConfigurationOracle.TotalNumberOfLists];
            for (int index = 0; index < _databaseConfigurationOracle.TotalNumberOfLists; index++)
            {
                lists[index] = new StringBuilder();
            }

            return lists;
        }

        private string GetListParameterName(int index)
        {
            // Pads the one-based index to two digits. Index 0 gives "01" and "list01"; index 11
            // gives "012", whose last two characters make "list12". Indexes 0 to 98 give distinct
            // names.
            string listPostfix = "0" + Convert.ToString(index + 1);
            return "list" + listPostfix.Substring(listPostfix.Length - 2);
        }

        /// <summary>
        /// Places one value into the lists round-robin: each call starts at nextIndex and then
        /// advances nextIndex, wrapping from the last list to the first. With three lists, values
        /// a, b, c, d produce "a", "b", "c" and then "a|d". It returns false only when the value
        /// would not fit in the last list, and nextIndex is then left unchanged.
        /// </summary>
        public bool AppendValueToListParameters(StringBuilder[] lists, ref int totalLength, ref int nextIndex, string value)
        {
            bool returnValue = true;
            int maximumIndex = _databaseConfigurationOracle.TotalNumberOfLists - 1;
            int usedIndex = nextIndex;
            long usedListLength = lists[nextIndex].Length;
            if (usedListLength > 0)
            {
                // Strict less-than against MaximumInputParameterLength, counting the separator
                // length. A list whose current length plus separator plus value would reach the
                // limit is treated as full.
                if (usedListLength + DefaultListSeparatorLength + value.Length < _databaseConfigurationOracle.MaximumInputParameterLength)
                {
                    // value fits in currentList, append to the current list
                    lists[usedIndex].Append("|");
                    totalLength += DefaultListSeparatorLength;
                    lists[usedIndex].Append(value);
                    totalLength += value.Length;

                    // After the last list, the next value goes back to the first list, spreading
                    // values evenly instead of filling one list at a time.
                    if (usedIndex == maximumIndex)
                    {
                        nextIndex = 0;
                    }
                    else
                    {
                        nextIndex = usedIndex + 1;
                    }
                }
                else
                {
                    // A full list passes the value on to the following lists only. Lists before
                    // the starting index are not tried again, so reaching a full last list ends
                    // the packing.
                    if (usedIndex == maximumIndex)
                    {
                        // value does not fit anymore, break here, communicate to user so it will be used in next iteration
                        returnValue = false;
                    }
                    else
                    {
                        // Moves on to the next list and retries through recursion; the recursion
                        // depth is at most the number of lists.
                        nextIndex = usedIndex + 1;
                        return AppendValueToListParameters(lists, ref totalLength, ref nextIndex, value);
                    }
                }
            }
            else
            {
                // First time append to new list, no need to check max length (done in previous loop)
                lists[usedIndex].Append(value);
                // An empty list takes the value without a separator.
                totalLength += value.Length;
                if (usedIndex == maximumIndex)
                {
                    nextIndex = 0;
                }
                else
                {
                    nextIndex = usedIndex + 1;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Appends list-parameters
        /// "from domain_values dv1 where rownum=1 and :list01 = 'True'"
        /// </summary>
        public override void AppendListParameters(DatabaseQuery databaseQuery, StringBuilder[] lists)
        {
            // For each list, writes the packed text into the parameter with the same name in the
            // FROM part and in the WHERE part, whichever holds it.
            bool foundParameter = false;
            // foundParameter keeps its value across iterations. Once a list parameter has been
            // found for one index, later indexes that are missing from both parts raise nothing;
            // the exception is thrown when list01 itself is missing.
            for (int index = 0; index < _databaseConfigurationOracle.TotalNumberOfLists; index++)
            {
                string listValue = lists[index].ToString();
                string listParameterName = GetListParameterName(index);
                DatabaseParameter dbParameter;

                // "from domain_values dv1 where rownum=1 and :list01 = 'True'"
                if (databaseQuery.From.DatabaseParameters.TryGetValue(listParameterName, out dbParameter))
                {
                    foundParameter = true;
                    // Empty lists keep the value set when the parameter was created (the empty
                    // string from the Append methods), so unused placeholders are still bound.
                    if (listValue != string.Empty)
                    {
                        dbParameter.Parameter.Value = listValue;
                    }
                }

                // " where card_id in (select /*+ dynamic_sampling(c 2) */ column_value from table (ishcore.listToStringTable(:list01, :list02, :list03, :list04, :list05, :list06, :list07, :list08, :list09, :list10, :list11, :list12, '|') ) c ) ";
                if (databaseQuery.Where.DatabaseParameters.TryGetValue(listParameterName, out dbParameter))
                {
                    foundParameter = true;
                    if (listValue != string.Empty)
                    {
                        dbParameter.Parameter.Value = listValue;
                    }
                }

                if (!foundParameter)
                {
                    // Logs the full query text before failing, because a missing list placeholder
                    // means the query was not built with an Append method.
                    LogService.Error(databaseQuery.Query);
                    throw new SystemFailureException("Missing parameter '" + listParameterName + "' in FROM or WHERE-clause");
                }
            }
        }

        /// <summary>
        /// Creates a stream for reading
        /// </summary>
        /// <param name="tableDefinition">TableDefinition of the physical database table</param>
        /// <param name="blobColumnDefinition">ColumnDefinition of the column holding the BLOB</param>
        /// <param name="idColumnDefinition">ColumnDefinition of the key column (primary key)</param>
        /// <param name="id">The value of the key column of the BLOB-entity you want to retrieve</param>
        /// <returns>The BLOB in the form of a read-only <see cref="System.IO.Stream"/>.</returns>
        public override DatabaseStream CreateStream(TableDefinition tableDefinition, ColumnDefinition blobColumnDefinition, ColumnDefinition idColumnDefinition, object id)
        {
            // The connection opened here is handed to the returned DatabaseStream and is disposed
            // in this method only when no stream is returned. null is returned when there is no
            // row or the column is null.
            TimerToken timerToken = LogService.TimerBegin("Getting blob for: " + (id ?? null));
            OracleConnection connection = null;
            try
            {
                // The connection passed true is opened here for this stream only.
                connection = _databaseConfigurationOracle.GenerateConnection(true);
                // In locator mode the returned DatabaseStream reads through an OracleBlob over the
                // still-open connection, so the content is not loaded into memory here.
                if (_databaseConfigurationOracle.IsPageFileBlobDataType())
                {
                    LogService.Debug("Getting OracleBlob for: " + (id ?? null));
                    OracleBlob oracleBlob = GetBlobLocator(connection, tableDefinition, blobColumnDefinition, idColumnDefinition, id);
                    return new DatabaseStream(connection, oracleBlob);
                }
                else
                {
                    LogService.Debug("Getting blob for: " + (id ?? null));
                    // Otherwise the whole column value is read into memory and wrapped in a
                    // MemoryStream.
                    var commandText = NormalizeCommandText("select " + blobColumnDefinition.Name + " from " + tableDefinition.Name + " where " + idColumnDefinition.Name + " = :id ");
                    using (OracleCommand command = InitializeOracleCommand(commandText, connection, DatabaseConfiguration.CommandTimeOut, CommandType.Text))
                    {
                        // -1 makes the provider fetch the complete LONG/LONG RAW value with the
                        // row, so GetOracleBinary returns every byte and not a truncated prefix.
                        command.InitialLONGFetchSize = -1;
                        command.Parameters.Add(CreateParameter("id", id, idColumnDefinition).Parameter);
                        using (var reader = command.ExecuteReader())
                        {
                            // Only the first row is used, and the id is expected to be a key. A
                            // missing row or a NULL column falls through to the null return.
                            if (reader.HasRows)
                            {
                                reader.Read();
                                if (!reader.IsDBNull(0))
                                {
                                    return new DatabaseStream(connection, new System.IO.MemoryStream(reader.GetOracleBinary(0).Value));
                                }
                            }
                        }
                    }
                    // The connection is disposed here because no stream received it.
                    connection.Dispose();
                    return null;
                }
            }
            catch
            {
                // On any failure the connection is disposed before the exception is rethrown, so a
                // failed call does not leave an open connection.
                connection?.Dispose();
                throw;
            }
            finally
            {
                // The timer is ended on every path, including returns from inside the try.
                LogService.TimerEnd(timerToken);
            }
        }

        /// <summary>
        /// Sets the blob in specified table and column based on the id
        /// </summary>
        /// <param name="tableDefinition">TableDefinition of the physical database table</param>
        /// <param name="blobColumnDefinition">ColumnDefinition of the column holding the BLOB</param>
        /// <param name="sizeColumnDefinition">ColumnDefinition of the BLOB length column in which will be the length stored</param>
        /// <param name="idColumnDefinition">ColumnDefinition of the key column (primary key)</param>
        /// <param name="id">The key value</param>
        /// <param name="inStream">What to pass in into dbo.blob table</param>
        /// <param name="commandTimeOut">TimeOut</param>
        public override void SetStream(TableDefinition tableDefinition, ColumnDefinition blobColumnDefinition, ColumnDefinition sizeColumnDefinition, ColumnDefinition idColumnDefinition, object id, System.IO.Stream inStream, TimeSpan commandTimeOut)
        {
            // Input is copied in chunks of 10 MB, so only one chunk at a time is held in memory.
            const int chunkSize = 10485760; // 10MB
            LogService.Debug("Setting blob for: " + (id ?? null));
            TimerToken timerToken = LogService.TimerBegin("Setting blob for: " + (id ?? null));

            long size;
            // One connection carries all three steps: emptying the column, writing through the
            // locator and updating the size.
            var connection = _databaseConfigurationOracle.GenerateConnection(true);
            try
            {
                // start of Oracle Streaming
                using (OracleCommand command = InitializeOracleCommand("update " + tableDefinition.Name + " set " + blobColumnDefinition.Name + " = empty_blob() where " + idColumnDefinition.Name + " = :id ", connection, commandTimeOut, CommandType.Text))
                {
                    // The BLOB column is first set to empty_blob() so the row has a LOB locator to
                    // write into. This must run before GetBlobLocator, which selects that locator
                    // for the same id.
                    command.Parameters.Add(CreateParameter("id", id, idColumnDefinition).Parameter);
                    command.ExecuteNonQuery();
                }
                using (OracleBlob oracleBlob = GetBlobLocator(connection, tableDefinition, blobColumnDefinition, idColumnDefinition, id))
                {
                    // Both the input stream and the BLOB are rewound, so the whole input is
                    // written from its start no matter where the caller left the stream.
                    inStream.Position = 0;
                    oracleBlob.Position = 0;
                    // BeginChunkWrite and EndChunkWrite bracket every Write call on the locator.
                    oracleBlob.BeginChunkWrite();
                    System.IO.BinaryReader binReader = new System.IO.BinaryReader(inStream);
                    // The stored size is the total length of the input stream; after the rewind
                    // this equals the number of bytes written.
                    size = binReader.BaseStream.Length;
                    var bytes = binReader.ReadBytes(chunkSize);
                    // ReadBytes returns an empty array at the end of the stream, which ends the
                    // loop. A 25 MB stream is written as chunks of 10, 10 and 5 MB; an empty
                    // stream writes nothing and leaves the empty BLOB.
                    while (bytes.Length > 0)
                    {
                        oracleBlob.Write(bytes, 0, bytes.Length);
                        bytes = binReader.ReadBytes(chunkSize);
                    }
                    oracleBlob.EndChunkWrite();
                }
                // The size column is optional; when its definition is null, only the BLOB is
                // written.
                if (sizeColumnDefinition != null)
                {
                    // The length parameter takes its precision and scale from the size column's
                    // definition.
                    OracleParameter oracleParameterSize = (OracleParameter)CreateParameter("Length", size, sizeColumnDefinition.Size, sizeColumnDefinition.Scale).Parameter;
                    string commandText = NormalizeCommandText("update " + tableDefinition.Name + " set " + sizeColumnDefinition.Name + "= :Length where " + idColumnDefinition.Name + " = :id ");
                    using (OracleCommand command = InitializeOracleCommand(commandText, connection, commandTimeOut, CommandType.Text))
                    {
                        command.Parameters.Add(oracleParameterSize);
                        command.Parameters.Add(CreateParameter("id", id, idColumnDefinition).Parameter);
                        command.ExecuteNonQuery();
                    }
                }

                // The input stream is rewound again so the caller can read it from the start after
                // the call.
                inStream.Position = 0;

                connection.Close();
            }
            finally
            {
                connection?.Dispose();
            }
            LogService.TimerEnd(timerToken);
        }

        public override int ExecuteQuery(string query, DataSet result, DatabaseParameters parameters, TimeSpan commandTimeOut, string comment, bool logException)
        {
            QueryToken queryToken = null;
            int affectedRows;
            // Each query gets its own connection, disposed when the using block ends.
            using (var connection = _databaseConfigurationOracle.GenerateConnection(true))
            {
                try
                {
                    string normalizedCommandStatement = NormalizeCommandText(query);
                    // The logged text has parameter values inlined for readability, while the
                    // command below runs the normalized text with bound parameters.
                    queryToken = LogService.QueryBegin(comment, ReplaceParametersInCommandText(normalizedCommandStatement, parameters));
                    queryToken.Parameters = ParametersToDictionary(parameters);
                    using (OracleCommand command = InitializeOracleCommand(normalizedCommandStatement, connection, commandTimeOut, CommandType.Text))
                    {
                        foreach (DatabaseParameter parameter in parameters)
                        {
                            // The caller's OracleParameter objects are added directly, not copied.
                            command.Parameters.Add((OracleParameter)parameter.Parameter);
                        }

                        try
                        {
                            using (OracleDataAdapter adapter = new OracleDataAdapter(command))
                            {
                                // Fill adds the result rows to the DataSet, and its return value
                                // (rows added or refreshed) becomes the method's result.
                                affectedRows = adapter.Fill(result);
                            }
                            queryToken.AffectedRows = affectedRows;
                        }
                        finally
                        {
                            //http://www.codeproject.com/Articles/30980/The-Disposable-idiom
                            command.Parameters.Clear();
                            // Clearing the collection and the connection reference in the finally
                            // block detaches the caller-owned parameters and the connection from
                            // the command, even when Fill throws.
                            command.Connection = null;
                        }
                    }
                }
                catch (TimeoutException timeoutException)
                {
                    if (logException)
                    {
                        LogService.Error("{0} failed with: {1}", comment, timeoutException.Message);
                        LogService.ErrorVariables("commandStatement", ReplaceParametersInCommandText(query, parameters));
                    }
                    // A timeout is reported to callers as ObjectInUseException, the same type used
                    // below for lock and deadlock errors.
                    throw new ObjectInUseException(timeoutException);
                }
                catch (Oracle.ManagedDataAccess.Types.OracleTypeException oTypeException)
                {
                    if (logException)
                    {
                        LogService.Error("{0} failed with: {1}", comment, oTypeException.Message);
                        LogService.ErrorVariables("query", ReplaceParametersInCommandText(query, parameters));
                    }
                    // Type conversion errors are logged when requested and then rethrown
                    // unchanged.
                    throw;
                }
                catch (Oracle.ManagedDataAccess.Client.OracleException exception)
                {
                    if (logException)
                    {
                        LogService.Error("{0} failed with [ErrorNr:{1}]: {2}", comment, exception.Number, exception.Message);
                        LogService.ErrorVariables("query", ReplaceParametersInCommandText(query, parameters));
                    }
                    // Oracle error numbers map to application exceptions. Invalid column or table
                    // becomes DatabaseConfigurationInvalidColumnException; busy resource, deadlock
                    // and transaction timeouts become ObjectInUseException; any other number is
                    // rethrown as is.
                    switch (exception.Number)
                    {
                        // https://docs.oracle.com/cd/E24693_01/server.11203/e16641/initsqla.htm#admin13666
                        case DatabaseConfigurationOracle.InvalidColumnException:
                        case DatabaseConfigurationOracle.InvalidTableException:
                            throw new DatabaseConfigurationInvalidColumnException(exception.Message);
                        case DatabaseConfigurationOracle.ResourceBusyAndNOWAITSpecifiedException:
                        case DatabaseConfigurationOracle.DeadLockOnResourceException:
                        case DatabaseConfigurationOracle.DistributedTransactionTimeOut:
                        case DatabaseConfigurationOracle.ResourceBusyAndWAITTimeoutExpiredException:
                            throw new ObjectInUseException(exception);
                        default:
                            throw;
                    }
                }
                finally
                {
                    // The connection is closed and the query token ended on every path, after any
                    // exception translation above has run.
                    connection.Close();
                    LogService.QueryEnd(queryToken);
                }
            }

            return affectedRows;
        }

        public override int ExecuteCommand(string commandStatement, DatabaseParameters parameters, TimeSpan commandTimeOut, string comment, bool logException)
        {
            // Plain SQL text is the default command type.
            return ExecuteCommand(commandStatement, parameters, commandTimeOut, CommandType.Text, comment, logException);
        }
        public override int ExecuteCommand(string commandStatement, DatabaseParameters parameters, TimeSpan commandTimeOut, CommandType commandType, string comment, bool logException)
        {
            // Stays -1 only if the TridkGeneralException branch's conversion call returns without
            // throwing; every other path either sets it from ExecuteNonQuery or throws.
            int affectedRows = -1;
            // The log entry is started before the connection is opened, so the token is never null
            // in the finally block.
            QueryToken queryToken = LogService.QueryBegin(comment, ReplaceParametersInCommandText(commandStatement, parameters));
            using (var connection = _databaseConfigurationOracle.GenerateConnection(true))
            {
                try
                {
                    queryToken.Parameters = ParametersToDictionary(parameters);
                    // For stored procedures InitializeOracleCommand leaves BindByName off, so
                    // parameters are then bound in the order of the DatabaseParameters collection.
                    using (OracleCommand command = InitializeOracleCommand(commandStatement, connection, commandTimeOut, commandType))
                    {
                        foreach (DatabaseParameter parameter in parameters)
                        {
                            command.Parameters.Add((OracleParameter)parameter.Parameter);
                        }
                        try
                        {
                            affectedRows = command.ExecuteNonQuery();
                            queryToken.AffectedRows = affectedRows;
                        }
                        finally
                        {
                            //http://www.codeproject.com/Articles/30980/The-Disposable-idiom
                            command.Parameters.Clear();
                            // Detaches the caller's parameters and the connection from the command
                            // on both success and failure.
                            command.Connection = null;
                        }
                    }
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
                catch (Oracle.ManagedDataAccess.Types.OracleTypeException oTypeException)
                {
                    if (logException)
                    {
                        LogService.Error("{0} failed with: {1}", comment, oTypeException.Message);
                        LogService.ErrorVariables("commandStatement", ReplaceParametersInCommandText(commandStatement, parameters));
                    }
                    throw;
                }
                catch (Oracle.ManagedDataAccess.Client.OracleException exception)
                {
                    if (logException)
                    {
                        LogService.Error("{0} failed with [ErrorNr:{1}]: {2}", comment, exception.Number, exception.Message);
                        LogService.ErrorVariables("commandStatement", ReplaceParametersInCommandText(commandStatement, parameters));

                    }
                    switch (exception.Number)
                    {
                        // handle the user defined constraints first
                        case DatabaseConfigurationOracle.TridkGeneralException:
                            // This error number is tried first and handed to
                            // ConvertErrorMessageToException, which builds the exception from the
                            // error message.
                            ConvertErrorMessageToException(exception.Message);
                            break;
                        // https://docs.oracle.com/cd/E24693_01/server.11203/e16641/initsqla.htm#admin13666
                        case DatabaseConfigurationOracle.InvalidColumnException:
                        case DatabaseConfigurationOracle.InvalidTableException:
                            throw new DatabaseConfigurationInvalidColumnException(exception.Message);
                        case DatabaseConfigurationOracle.ResourceBusyAndNOWAITSpecifiedException:
                        case DatabaseConfigurationOracle.DeadLockOnResourceException:
                        case DatabaseConfigurationOracle.DistributedTransactionTimeOut:
                        case DatabaseConfigurationOracle.ResourceBusyAndWAITTimeoutExpiredException:
                            throw new ObjectInUseException(exception);
                        // Unlike ExecuteQuery, a constraint violation becomes
                        // ObjectStillInUseException.
                        case DatabaseConfigurationOracle.ConstraintViolationException:
                            throw new ObjectStillInUseException(exception);
                        default:
                            throw;
                    }
                }
                finally
                {
                    connection.Close();
                    LogService.QueryEnd(queryToken);
                }
            }

            return affectedRows;
        }

        public override DatabaseParameter CreateParameter(string parameterName, string parameterValue)
        {
            // String values are bound as Varchar2 without an explicit size.
            return new DatabaseParameter(new OracleParameter(parameterName, OracleDbType.Varchar2) { Value = parameterValue }, false);
        }
        public override DatabaseParameter CreateParameter(string parameterName, DateTime parameterValue)
        {
            return new DatabaseParameter(new OracleParameter(parameterName, OracleDbType.Date) { Value = parameterValue }, false);
        }
        public override DatabaseParameter CreateParameter(string parameterName, int parameterValue)
        {
            // int and long values are both bound as Decimal with size 10.
            return new DatabaseParameter(new OracleParameter(parameterName, OracleDbType.Decimal, 10) { Value = parameterValue }, false);
        }
        public override DatabaseParameter CreateParameter(string parameterName, long parameterValue)
        {
            return new DatabaseParameter(new OracleParameter(parameterName, OracleDbType.Decimal, 10) { Value = parameterValue }, false);
        }

        /// <summary>
        /// Creates the parameter.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="parameterValue">The parameter value.</param>
        /// <param name="size">The size.</param>
        /// <param name="scale">The scale.</param>
        /// <returns></returns>
        public override DatabaseParameter CreateParameter(string parameterName, long parameterValue, byte size, byte scale)
        {
            // Size is used as both the parameter size and the precision, and scale sets the
            // decimal places.
            return new DatabaseParameter(new OracleParameter(parameterName, OracleDbType.Decimal, size) { Value = parameterValue, Precision = size, Scale = scale }, false);
        }
        public override DatabaseParameter CreateParameter(string parameterName, decimal parameterValue, byte size, byte scale)
        {
            return new DatabaseParameter(new OracleParameter(parameterName, OracleDbType.Decimal, size) { Value = parameterValue, Precision = size, Scale = scale }, false);
        }
        /// <summary>
        /// Accepts only a boxed long or a string; null and any other type throw
        /// InvalidParameterException. A boxed int such as 5 is rejected while 5L is accepted.
        /// </summary>
        public override DatabaseParameter CreateParameter(string parameterName, object parameterValue, ColumnDefinition columnDefinition)
        {
            if (parameterValue == null)
            {
                throw new InvalidParameterException("parameterValue", "null", "value must not be null");
            }
            if (!(parameterValue is long) && !(parameterValue is string))
            {
                throw new InvalidParameterException("parameterValue", parameterValue.ToString(), "parameterValue must be either string or long");
            }
            if (parameterValue is long)
            {
                long parameterValueLong = (long)parameterValue;
                // A long key uses the column's size as precision with scale 0.
                return CreateParameter(parameterName, parameterValueLong, columnDefinition.Size, 0);
            }
            else
            {
                string parameterValueString = (string)parameterValue;
                // A string key is bound as plain Varchar2, so the column definition is not used.
                return CreateParameter(parameterName, parameterValueString);
            }
        }

        /// <summary>
        /// Builds a Varchar2 parameter for LIKE comparisons. Underscores are escaped with
        /// backslashes, and the flag telling whether escaping happened is stored on the
        /// DatabaseParameter.
        /// </summary>
        public override DatabaseParameter CreateLikeFilterParameter(string parameterName, string parameterValue)
        {
            OracleParameter parameter = new OracleParameter(parameterName, OracleDbType.Varchar2);
            string escapedValue;
            bool escapeCharacters;

            escapedValue = EscapeFilterValue(parameterValue, out escapeCharacters);
            parameter.Value = escapedValue;
            // Size is the length of the escaped value, so added backslashes are counted.
            parameter.Size = escapedValue.Length;

            return new DatabaseParameter(parameter, escapeCharacters);
        }

        /// <summary>
        /// Output parameter for procedure calls. The size argument is a byte, so at most 255 can be
        /// given here.
        /// </summary>
        public OracleParameter CreateOutputParameter(string parameterName, OracleDbType dbType, byte size)
        {
            return new OracleParameter(parameterName, dbType, size)
            {
                Direction = ParameterDirection.Output
            };
        }
        /// <summary>
        /// Return-value parameter, with the same byte-sized limit as CreateOutputParameter.
        /// </summary>
        public OracleParameter CreateReturnParameter(string parameterName, OracleDbType dbType, byte size)
        {
            return new OracleParameter(parameterName, dbType, size)
            {
                Direction = ParameterDirection.ReturnValue
            };
        }

        /// <summary>
        /// Selects the BLOB column for the given id on the caller's connection and returns the
        /// OracleBlob locator from the first row, or null when no row matches. The connection is
        /// not closed here, so the caller keeps using it.
        /// </summary>
        private OracleBlob GetBlobLocator(OracleConnection oracleConnection, TableDefinition tableDefinition, ColumnDefinition blobColumnDefinition, ColumnDefinition idColumnDefinition, object id)
        {
            DatabaseParameters parameters = new DatabaseParameters();
            DatabaseParameter parameterId = CreateParameter("id", id, idColumnDefinition);
            parameters.Add(parameterId);
            string commandText = NormalizeCommandText("select " + blobColumnDefinition.Name + " from " + tableDefinition.Name + " where " + idColumnDefinition.Name + " = :id ");
            QueryToken queryToken = LogService.QueryBegin("DatabaseCommandOracle.GetBlobLocator", ReplaceParametersInCommandText(commandText, parameters));
            queryToken.Parameters = ParametersToDictionary(parameters);
            using (OracleCommand command = InitializeOracleCommand(commandText, oracleConnection, DatabaseConfiguration.CommandTimeOut, CommandType.Text))
            {
                try
                {
                    command.Parameters.Add(parameterId.Parameter);
                    // SequentialAccess reads the column in order without buffering the whole row;
                    // only column 0 is read.
                    using (var reader = command.ExecuteReader(CommandBehavior.SequentialAccess))
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            // The log records one row on success; on an Oracle error it records
                            // zero before logging the failing statement and rethrowing.
                            queryToken.AffectedRows = 1;
                            return reader.GetOracleBlob(0);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                catch (OracleException exception)
                {
                    queryToken.AffectedRows = 0;
                    LogService.Error("GetBlobLocator failed with: {0}", exception);
                    LogService.ErrorVariables("commandStatement", ReplaceParametersInCommandText(commandText, parameters));
                    throw;
                }
                finally
                {
                    LogService.QueryEnd(queryToken);
                }
            }
        }

        /// <summary>
        /// Returns the text unchanged; every command text in this class still passes through here
        /// before being logged or executed.
        /// </summary>
        private string NormalizeCommandText(string commandText)
        {
            return commandText;
        }

        /// <summary>
        /// Creates a command on the given connection with the requested type and a timeout in
        /// seconds.
        /// </summary>
        private OracleCommand InitializeOracleCommand(string commandText, OracleConnection oracleConnection, TimeSpan commandTimeout, CommandType commandType)
        {
            OracleCommand command = new OracleCommand(commandText, oracleConnection)
            {
                CommandType = commandType
            };
            if (commandType == CommandType.Text)
            {
                // For SQL text, parameters are bound by their :name placeholders, so the order in
                // which they were added does not matter. This is what lets AppendSecurityPart and
                // the list methods add parameters in any order.
                command.BindByName = true;
            }
            // Fractions of a second are dropped: 1.9 s becomes 1, and anything under 1 s becomes
            // 0, which ADO.NET treats as no time limit.
            command.CommandTimeout = (int)commandTimeout.TotalSeconds;
            return command;
        }

        /// <summary>
        /// Escapes only when the value contains an underscore; without one, the value is returned
        /// unchanged even if it contains backslashes.
        /// </summary>
        private static string EscapeFilterValue(string filterValue, out bool escapeCharacters)
        {
            string escapedValue = filterValue;
            escapeCharacters = false;
            if (filterValue.Contains("_"))
            {
                escapeCharacters = true;
            }

            if (!escapeCharacters) return escapedValue;

            // Backslashes are doubled before underscores are prefixed, so the backslashes just
            // added are not doubled again. For example, "a_b\c" becomes "a\_b\\c".
            escapedValue = escapedValue.Replace(@"\", @"\\");
            escapedValue = escapedValue.Replace("_", @"\_");
            LogService.Debug("The filter value '" + filterValue + "' is converted to '" + escapedValue + "'.");

            return escapedValue;
        }
    }
}
