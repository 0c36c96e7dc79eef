/*
 * Builds and runs the database query behind each PopulatorService pass, with one implementation
 * for Oracle and one for SQL Server. Each Process takes the queue's next field and selects
 * card_id, field_id, value and value_seq from that field's value table, adding datetimekind for
 * dates. A single queued card is matched by a bound card id. Several are matched in a batch
 * through a number table, taking only as many as the command's list limit accepts. Card-valued
 * fields join the card table and may get a read-security clause. The items dequeued are returned
 * with the rows so the caller knows which cards the answer covers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Core.Services.Populator
{
    /// <summary>
    /// Abstract class for the database access of the populator service.
    /// </summary>
    internal abstract class PopulatorServiceData : BaseCoreData
    {
        /// <summary>Method to fill all fieldValues of object</summary>
        public abstract void Process(WorkingSetQueue workingSetQueue, bool addReadSecurity, out List<WorkingSetItem> questionSet, out System.Data.DataSet resultSet);

        /// <summary>
        /// Static constructor to generate instance of either OracleClass or SqlServerClass
        /// </summary>
        /// <returns></returns>
        public static PopulatorServiceData Create()
        {
            // The choice is made per call; PopulatorService calls Create once, in its constructor.
            if(IsOracleDatabase())
            {
                return new PopulatorServiceDataOracle();
            }
            else
            {
                return new PopulatorServiceDataSqlServer();
            }
        }
    }

    internal class PopulatorServiceDataOracle : PopulatorServiceData
    {
        /// <summary>
        /// The configured command is cast to the Oracle type, so a configuration producing another
        /// command type fails here with InvalidCastException.
        /// </summary>
        Dalvovia.RalreRa.Configuration.Database.DatabaseCommandOracle _databaseCommand;

        /// <summary>
        /// Instantiates the Oracle populator data access
        /// </summary>
        public PopulatorServiceDataOracle()
            : base()
        {
            _databaseCommand = (DatabaseCommandOracle)Dalvovia.RalreRa.Configuration.ProjectConfiguration.Current.DatabaseConfiguration.GenerateDatabaseCommand();
        }
        /// <summary>
        /// Method to query the values of the next field for the queued working set items. 
        /// </summary>
        /// <param name="workingSetQueue">Queue of the items still to be populated</param>
        /// <param name="addReadSecurity">Whether read security has to be applied</param>
        /// <param name="questionSet">Items handled by this query</param>
        /// <param name="resultSet">Result of the query</param>
        public override void Process(WorkingSetQueue workingSetQueue, bool addReadSecurity, out List<WorkingSetItem> questionSet, out System.Data.DataSet resultSet)
        {
            // Bind an array of int Ids and join with those, this should generate an index access
            questionSet = new List<WorkingSetItem>();
            // Both outputs start empty, so when the queue has no next field the caller gets an
            // empty questionSet and a DataSet without tables.
            resultSet = new System.Data.DataSet();

            FieldDefinition fieldDefinition = workingSetQueue.TryGetNextField();
            // query to get the given field for all levelcards 
            if(fieldDefinition != null)
            {
                TimerToken fieldProcessingTiming = LogService.TimerBegin("Processing field '" + fieldDefinition.Element + "'");
                #region LevelCard value query
                bool addSecurityPart;
                DatabaseQuery databaseQuery = InitializeValueQuery(fieldDefinition.Id, fieldDefinition.Type.ToString(), fieldDefinition.Element, fieldDefinition.ValueTable, out addSecurityPart);
                // With exactly one queued item for this field, a plain equality on a bound card id
                // is used. Otherwise the number table batch is used.
                if(workingSetQueue.Count(fieldDefinition.Id) == 1) // equals
                {
                    WorkingSetItem workingSetItem = workingSetQueue.TryDequeueWorkItem(fieldDefinition.Id);
                    questionSet.Add(workingSetItem);
                    // Security is added only when read security is on and the query joins the card
                    // table, which is the case only for Card and CardReference fields.
                    if(addSecurityPart & addReadSecurity) // AND get ({card_id}, {value}) to have stable result even if the value changes due to an update
                    {
                        _databaseCommand.AppendSecurityPart(databaseQuery, new string[] {
                        "c.card_id",
                        "v.value"
                    }, Authorization.Current.UserRights);
                    }
                    // Oracle binds with the colon prefix; the SQL Server version uses @CardId.
                    databaseQuery.Where.Append("and v.card_id = :CardId ");
                    databaseQuery.Where.DatabaseParameters.Add(_databaseCommand.CreateParameter("CardId", workingSetItem.CardId));
                }
                else
                {
                    if(addSecurityPart & addReadSecurity)
                    {
                        _databaseCommand.AppendSecurityPart(databaseQuery, new string[] {
                        "c.card_id",
                        "v.value"
                    }, Authorization.Current.UserRights);
                    }
                    // Joins v.card_id against a number table aliased nt, whose ids come from the
                    // list parameters filled next.
                    _databaseCommand.AppendListToNumberTable(databaseQuery, "v.card_id", "nt");
                    FillListParameters(ref databaseQuery, fieldDefinition.Id, workingSetQueue, questionSet);
                }
                #endregion
                // The rows land in resultSet, which ProcessResult reads as its first table.
                _databaseCommand.ExecuteQuery(databaseQuery, resultSet, DatabaseCommentHelper.Generate());
                LogService.TimerEnd(fieldProcessingTiming, "Processing field '" + fieldDefinition.Element + "'");
            }
        }

        /// <summary>
        /// Peeks each queued item and dequeues it only after its card id was accepted into the list
        /// parameters. An item that does not fit stays queued for a later pass. The reference check
        /// ensures the dequeued item is the one just peeked, and throws InvalidOperationException
        /// otherwise.
        /// </summary>
        private void FillListParameters(ref DatabaseQuery databaseQuery, long fieldId, WorkingSetQueue workingSetQueue, List<WorkingSetItem> questionSet)
        {
            // The Oracle command spreads the ids over several builders, tracking the current one
            // in listParameterNumber.
            StringBuilder[] parameterBuilders = _databaseCommand.InitializeStringBuilderList();
            int listParameterNumber = 0;
            // The running length starts from the query text built so far and is updated by the
            // command with each appended id.
            int numberTableLength = databaseQuery.Query.Length;
            while(workingSetQueue.TryPeekWorkItem(fieldId, out WorkingSetItem workingSetItem))
            {
                string value = workingSetItem.CardId.ToString();
                if(!_databaseCommand.AppendValueToListParameters(parameterBuilders, ref numberTableLength, ref listParameterNumber, value)) break; // limit has been reached
                if(!Object.ReferenceEquals(workingSetQueue.TryDequeueWorkItem(fieldId), workingSetItem)) throw new InvalidOperationException("workingSetItem does not match expected");
                questionSet.Add(workingSetItem);
            }
            _databaseCommand.AppendListParameters(databaseQuery, parameterBuilders);
        }

        private DatabaseQuery InitializeValueQuery(long fieldId, string fieldType, string fieldElement, string valueTable, out bool addSecurityPart)
        {
            FieldType fieldTypeEnum = Dalvovia.RalreRa.Configuration.Enumerations.ToFieldTypeEnum(fieldType);
            string fromValueTable = valueTable + " v ";
            addSecurityPart = false;
            DatabaseParameters parameters = new DatabaseParameters();
            StringBuilder selectColumns = new StringBuilder("/*+ FIRST_ROWS */ v.card_id CARD_ID, v.field_id FIELD_ID, v.value VALUE, v.value_seq VALUE_SEQ ");
            // Date fields also return DATETIMEKIND next to the value.
            if(fieldTypeEnum == FieldType.Date) selectColumns.Append(", v.datetimekind DATETIMEKIND ");
            StringBuilder fromTables = new StringBuilder(fromValueTable);
            StringBuilder whereClause = new StringBuilder("v.field_id = " + fieldId.ToString() + " ");
            DatabaseQuery databaseQuery = new DatabaseQuery(selectColumns, fromTables, whereClause, parameters, fieldElement);
            if(fieldTypeEnum == FieldType.Card || fieldTypeEnum == FieldType.CardReference)
            {
                databaseQuery.From.Append(", card c ");
                // For card-valued fields, only rows whose VALUE matches a card with status ' ' and
                // is_level 3 are returned.
                databaseQuery.Where.Append("and c.card_id = v.value and c.status=' ' and c.is_level=3 ");
                // Marks the query as joining card c, which AppendSecurityPart needs for its
                // c.card_id column.
                addSecurityPart = true;
            }
            return databaseQuery;
        }
    }

    internal class PopulatorServiceDataSqlServer : PopulatorServiceData
    {
        /// <summary>
        /// SQL Server counterpart of the Oracle class, differing in parameter syntax, table
        /// qualification and list handling.
        /// </summary>
        private readonly Dalvovia.RalreRa.Configuration.Database.DatabaseCommandSqlServer _databaseCommand;

        /// <summary>
        /// Instantiates the SQL Server populator data access
        /// </summary>
        public PopulatorServiceDataSqlServer()
            : base()
        {
            // The configured command must be a DatabaseCommandSqlServer, or the cast throws.
            _databaseCommand = (DatabaseCommandSqlServer)Dalvovia.RalreRa.Configuration.ProjectConfiguration.Current.DatabaseConfiguration.GenerateDatabaseCommand();
        }
        /// <summary>
        /// Method to query the values of the next field for the queued working set items. 
        /// </summary>
        /// <param name="workingSetQueue">Queue of the items still to be populated</param>
        /// <param name="addReadSecurity">Whether read security has to be applied</param>
        /// <param name="questionSet">Items handled by this query</param>
        /// <param name="resultSet">Result of the query</param>
        public override void Process(WorkingSetQueue workingSetQueue, bool addReadSecurity, out List<WorkingSetItem> questionSet, out System.Data.DataSet resultSet)
        {
            // Bind an array of int Ids and join with those, this should generate an index access
            questionSet = new List<WorkingSetItem>();
            resultSet = new System.Data.DataSet();

            FieldDefinition fieldDefinition = workingSetQueue.TryGetNextField();
            // query to get the given field for all levelcards 
            if(fieldDefinition != null)
            {
                TimerToken fieldProcessingTiming = LogService.TimerBegin("Processing field '" + fieldDefinition.Element + "'");
                #region LevelCard value query
                bool addSecurityPart;
                DatabaseQuery databaseQuery = InitializeValueQuery(fieldDefinition.Id, fieldDefinition.Type.ToString(), fieldDefinition.Element, fieldDefinition.ValueTable, out addSecurityPart);
                // Same split as Oracle: one queued item gets an equality on @CardId, and more use
                // the number table batch.
                if(workingSetQueue.Count(fieldDefinition.Id) == 1) // equals
                {
                    WorkingSetItem workingSetItem = workingSetQueue.TryDequeueWorkItem(fieldDefinition.Id);
                    questionSet.Add(workingSetItem);
                    if(addSecurityPart & addReadSecurity) // AND get ({card_id}, {value}) to have stable result even if the value changes due to an update
                    {
                        _databaseCommand.AppendSecurityPart(databaseQuery,
                            new string[] { "c.card_id", "v.value" },                                // speed help added ({card_id}, {value})
                            Authorization.Current.UserRights);
                    }
                    databaseQuery.Where.Append("and v.card_id = @CardId ");
                    databaseQuery.Where.DatabaseParameters.Add(_databaseCommand.CreateParameter("@CardId", workingSetItem.CardId));
                }
                else
                {
                    if(addSecurityPart & addReadSecurity)
                    {
                        _databaseCommand.AppendSecurityPart(databaseQuery,
                            new string[] { "c.card_id", "v.value" },                                // speed help added ({card_id}, {value})
                            Authorization.Current.UserRights);
                    }
                    _databaseCommand.AppendListToNumberTable(databaseQuery, "v.card_id", "nt");
                    FillListParameters(ref databaseQuery, fieldDefinition.Id, workingSetQueue, questionSet);
                }
                #endregion
                // Executed with a generated database comment, as in the Oracle path.
                _databaseCommand.ExecuteQuery(databaseQuery, resultSet, DatabaseCommentHelper.Generate());
                LogService.TimerEnd(fieldProcessingTiming, "Processing field '" + fieldDefinition.Element + "'");
            }
        }

        /// <summary>
        /// Same peek, append and dequeue order as Oracle, but with a single builder and no
        /// parameter counter.
        /// </summary>
        private void FillListParameters(ref DatabaseQuery databaseQuery, long fieldId, WorkingSetQueue workingSetQueue, List<WorkingSetItem> questionSet)
        {
            StringBuilder parameterBuilder = new StringBuilder();
            int numberTableLength = databaseQuery.Query.Length;
            while(workingSetQueue.TryPeekWorkItem(fieldId, out WorkingSetItem workingSetItem))
            {
                // Card ids are formatted with the invariant culture before going into the list
                // parameter text.
                string value = workingSetItem.CardId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // A false return means the id would exceed the list limit, so the loop stops and
                // the item stays queued.
                if(!_databaseCommand.AppendValueToListParameters(parameterBuilder, ref numberTableLength, value)) break;// limit has been reached
                if(!Object.ReferenceEquals(workingSetQueue.TryDequeueWorkItem(fieldId), workingSetItem)) throw new InvalidOperationException("workingSetItem does not match expected");
                questionSet.Add(workingSetItem);
            }
            // The single builder is wrapped in an array to match AppendListParameters.
            _databaseCommand.AppendListParameters(databaseQuery, new StringBuilder[] { parameterBuilder });
        }

        private DatabaseQuery InitializeValueQuery(long fieldId, string fieldType, string fieldElement, string valueTable, out bool addSecurityPart)
        {
            FieldType fieldTypeEnum = Dalvovia.RalreRa.Configuration.Enumerations.ToFieldTypeEnum(fieldType);
            // Tables are qualified with the command's schema name and read with the readcommitted
            // table hint.
            string fromValueTable = _databaseCommand.SchemaName + "." + valueTable + " v with (readcommitted) ";
            addSecurityPart = false;
            DatabaseParameters parameters = new DatabaseParameters();
            // The field id is bound as @FieldId, matching the where clause below.
            parameters.Add(_databaseCommand.CreateParameter("@FieldId", fieldId));
            StringBuilder selectColumns = new StringBuilder("v.card_id CARD_ID, v.field_id FIELD_ID, v.value VALUE, v.value_seq VALUE_SEQ ");
            if(fieldTypeEnum == FieldType.Date) selectColumns.Append(", v.datetimekind DATETIMEKIND ");
            StringBuilder fromTables = new StringBuilder(fromValueTable);
            StringBuilder whereClause = new StringBuilder("v.field_id = @FieldId ");
            DatabaseQuery databaseQuery = new DatabaseQuery(selectColumns, fromTables, whereClause, parameters, fieldElement);
            if(fieldTypeEnum == FieldType.Card || fieldTypeEnum == FieldType.CardReference)
            {
                // The card table gets the same schema qualification and readcommitted hint as the
                // value table.
                databaseQuery.From.Append(", " + _databaseCommand.SchemaName + ".card c with (readcommitted) ");
                databaseQuery.Where.Append("and c.card_id = v.value and c.status=' ' and c.is_level=3 ");
                addSecurityPart = true;
            }
            return databaseQuery;
        }
    }

    /// <summary>
    /// One unit of work: a single card, its card type and level, and one field definition to
    /// populate. Setters are private, so an item does not change after construction.
    /// </summary>
    internal class WorkingSetItem
    {
        public WorkingSetItem(long cardId, CardTypeDefinition cardTypeDefinition, ISHLevel cardLevel, IFieldDefinition fieldDefinition)
        {
            this.CardId = cardId;
            this.CardTypeDefinition = cardTypeDefinition;
            this.CardLevel = cardLevel;
            this.FieldDefinition = fieldDefinition;
        }
        public long CardId { get; private set; }
        public CardTypeDefinition CardTypeDefinition { get; private set; }
        public ISHLevel CardLevel { get; private set; }
        public IFieldDefinition FieldDefinition { get; private set; }
    }
}
