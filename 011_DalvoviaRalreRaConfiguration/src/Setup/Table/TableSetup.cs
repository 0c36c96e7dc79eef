/*
 * Builds an in-memory catalogue of table definitions for a fixed set of twenty database tables,
 * each made of column definitions with a type, a size, a key role and flags. The constructor fills
 * one private dictionary, keyed by table name, through a chain of Initialize methods grouped by
 * area, and no member changes it afterwards. Callers read it in two ways: by exact name through
 * the indexer, which turns a failed lookup into a configuration exception, or by an event-monitor
 * or background-task level, which a switch maps to one fixed table name. Because the switches use
 * literal names, each of those names must match a table registered during construction.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration.Setup.Table
{
    /// <summary>
    /// Class containing the List of all Tabledefinitions needed for configuration.
    /// </summary>
    public class TableSetup : ITableSetup
    {
        /// <summary>
        /// Filled only while the constructor runs and only read afterwards. Keys come from each
        /// definition's Name, and the default string comparer makes lookups case-sensitive, so
        /// "ish_bttask" does not find "ISH_BTTASK".
        /// </summary>
        private Dictionary<string, TableDefinition> _tableDefinitions;

        /// <summary>
        /// Looks up a definition by exact table name. A name that was never registered makes the
        /// dictionary throw KeyNotFoundException, and a null name makes it throw
        /// ArgumentNullException; both are replaced by the exception in the catch below.
        /// </summary>
        public TableDefinition this[string table]
        {
            get
            {
                try
                {
                    return _tableDefinitions[table];
                }
                catch
                {
                    // The bare catch accepts every exception type and does not attach the original
                    // one, so callers only see this exception and its message. For example,
                    // this["ISH_MISSING"] throws with the message "The table ISH_MISSING does not
                    // exist".
                    throw new DatabaseConfigurationInvalidColumnException($"The table {table} does not exist");
                }
            }
        }


        /// <summary>
        /// All definitions are built eagerly here, so every lookup below can assume the dictionary
        /// is complete. A table name registered twice by the Initialize methods would make
        /// Dictionary.Add throw ArgumentException, and construction would fail.
        /// </summary>
        public TableSetup()
        {
            InitializeTableDefinitions();
        }

        /// <summary>
        /// Maps an event-monitor level to one of the three event-progress tables. It reads the
        /// dictionary directly, not through the indexer, so if one of these names were not
        /// registered, a KeyNotFoundException would escape instead of the indexer's configuration
        /// exception.
        /// </summary>
        public TableDefinition GetTableDefinition(ISHEventMonitorLevel level)
        {
            switch (level)
            {
                case ISHEventMonitorLevel.Progress:
                    return _tableDefinitions["ISH_EVENTPROGRESS"];
                case ISHEventMonitorLevel.Detail:
                    return _tableDefinitions["ISH_EVENTPROGRESSDETAILS"];
                case ISHEventMonitorLevel.Data:
                    return _tableDefinitions["ISH_EVENTPROGRESSDATA"];
                default:
                    // Any enum value other than the three handled ones reaches this throw,
                    // including an unnamed value cast from an integer, whose ToString gives just
                    // the number, for example "7". The arguments are the parameter name "level",
                    // that text and an empty string.
                    throw new InvalidParameterException("level", level.ToString(), "");
            }
        }
        /// <summary>
        /// Maps a background-task level to ISH_BTTASK or ISH_BTHISTORY. Only these two levels have
        /// a table. ISH_BTDATA and ISH_BTAGGREGATION can be reached in this class only by name
        /// through the indexer.
        /// </summary>
        public TableDefinition GetTableDefinition(ISHBackgroundTaskLevel level)
        {
            switch (level)
            {
                case ISHBackgroundTaskLevel.Task:
                    return _tableDefinitions["ISH_BTTASK"];
                case ISHBackgroundTaskLevel.History:
                    return _tableDefinitions["ISH_BTHISTORY"];
                // None is listed beside default, so it throws the same InvalidParameterException
                // as an unknown value and never returns a table.
                case ISHBackgroundTaskLevel.None:
                default:
                    throw new InvalidParameterException("level", level.ToString(), "");
            }
        }

        /// <summary>
        /// Creates the dictionary and registers all twenty tables, one area at a time. Every
        /// Initialize method writes straight into _tableDefinitions, so the dictionary must be
        /// created before the first of them runs.
        /// </summary>
        private void InitializeTableDefinitions()
        {
            // The 4 is only a starting capacity. The dictionary grows as it fills, and it holds
            // twenty entries once the calls below finish.
            _tableDefinitions = new Dictionary<string, TableDefinition>(4);

            // The order of these calls decides only the order of insertion. No table built here
            // reads another table's definition.
            InitializeContentObjectTables();
            InitializeAllPagesTable();
            InitializeEventProgressTables();
            InitializeTranslationJobTables();
            InitializeSessionSecurityTokenTable();
            InitializeBackgroundTaskTables();
            InitializeIshPreferencesTables();
            InitializeBaselineTable();
        }

        /// <summary>
        /// Registers ALL_PAGES with three columns: a numeric page id, a numeric length and a Blob
        /// payload. PAGE_ID is the only column in this class marked KeyColumn.PrimaryKey.
        /// </summary>
        private void InitializeAllPagesTable()
        {
            // Every method follows the same pattern. Each ColumnDefinition is given the table it
            // belongs to, is then added to that table, and the table is registered in the
            // dictionary only after all its columns are added.
            var tableDefinition = new TableDefinition("ALL_PAGES");
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "PAGE_ID", TableSetupResources.AllPages_PageId_Description, ColumnType.Number, 12, KeyColumn.PrimaryKey, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "PAGE_LENGTH", TableSetupResources.AllPages_PageLength_Description, ColumnType.Number, 10, KeyColumn.None, false, false));
            // Here and in every other table, Blob and Date columns pass 0 as their size, while
            // each Number and String column passes an explicit width.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "PAGE_FILE", TableSetupResources.AllPages_PageBlob_Description, ColumnType.Blob, 0, KeyColumn.None, false, false));
            // The key is read back from the definition's Name. Lookups by the literal "ALL_PAGES"
            // succeed only while Name returns the text given to the TableDefinition constructor.
            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers three object tables. They share the leading columns LOGICAL_CARD_ID,
        /// LOGICALID, ISHTYPE, VERSION_CARD_ID, VERSIONNUMBER and BRANCHNUMBER, with the same types
        /// and widths, and all end with DELETED and DELETED_ON. They differ in which column carries
        /// a key role.
        /// </summary>
        private void InitializeContentObjectTables()
        {
            InitializeContentObjectTable();
            InitializeVersionObjectTable();
            InitializePublicationOutputTable();
        }

        /// <summary>
        /// ISH_CONTENTOBJECT takes its key from LNG_CARD_ID and LNG. These are the only two columns
        /// in this class marked KeyColumn.CombinedKey.
        /// </summary>
        private void InitializeContentObjectTable()
        {
            var tableDefinition = new TableDefinition("ISH_CONTENTOBJECT");

            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LOGICAL_CARD_ID", TableSetupResources.ContentObject_LogicalCardId_Description, ColumnType.Number, 10, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LOGICALID", TableSetupResources.ContentObject_LogicalId_Description, ColumnType.String, 255, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "ISHTYPE", TableSetupResources.ContentObject_IshType_Description, ColumnType.String, 80, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "VERSION_CARD_ID", TableSetupResources.ContentObject_VersionCardId_Description, ColumnType.Number, 10, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "VERSIONNUMBER", TableSetupResources.ContentObject_VersionNumber_Description, ColumnType.String, 80, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "BRANCHNUMBER", TableSetupResources.ContentObject_BranchNumber_Description, ColumnType.String, 80, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LNG_CARD_ID", TableSetupResources.ContentObject_LanguageCardId_Description, ColumnType.Number, 10, KeyColumn.CombinedKey, false, false));
            // This overload takes an extra string, here "DLANGUAGE", placed before the key role.
            // The same string appears again on TARGETLNG of ISH_TRANSJOBITEM.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LNG", TableSetupResources.ContentObject_Language_Description, ColumnType.Number, 10, "DLANGUAGE", KeyColumn.CombinedKey, false, false));
            // RESOLUTION sets its first flag to true. The RESOLUTION column of ISH_TRANSJOBITEM
            // uses the same "DRESOLUTION" string but sets that flag to false.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "RESOLUTION", TableSetupResources.ContentObject_Resolution_Description, ColumnType.Number, 10, "DRESOLUTION", KeyColumn.None, true, false));
            // DELETED is a String(1) column. The STATUS columns of both event-progress tables
            // below have the same width.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DELETED", TableSetupResources.ContentObject_Deleted_Description, ColumnType.String, 1, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DELETED_ON", TableSetupResources.ContentObject_DeletedOn_Description, ColumnType.Date, 0, KeyColumn.None, true, false));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers ISH_VERSIONOBJECT. Here VERSION_CARD_ID is marked UniqueKey, while the same
        /// column has no key role in the content and publication output tables. This table has no
        /// language columns and adds the SORTVERSION and COMBINATIONKEY string columns.
        /// </summary>
        private void InitializeVersionObjectTable()
        {
            var tableDefinition = new TableDefinition("ISH_VERSIONOBJECT");

            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LOGICAL_CARD_ID", TableSetupResources.VersionObject_LogicalCardId_Description, ColumnType.Number, 10, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LOGICALID", TableSetupResources.VersionObject_LogicalId_Description, ColumnType.String, 255, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "ISHTYPE", TableSetupResources.VersionObject_IshType_Description, ColumnType.String, 80, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "VERSION_CARD_ID", TableSetupResources.VersionObject_VersionCardId_Description, ColumnType.Number, 10, KeyColumn.UniqueKey, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "VERSIONNUMBER", TableSetupResources.VersionObject_VersionNumber_Description, ColumnType.String, 80, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "BRANCHNUMBER", TableSetupResources.VersionObject_BranchNumber_Description, ColumnType.String, 80, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "SORTVERSION", TableSetupResources.VersionObject_SortVersion_Description, ColumnType.String, 272, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "COMBINATIONKEY", TableSetupResources.VersionObject_CombinationKey_Description, ColumnType.String, 335, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DELETED", TableSetupResources.VersionObject_Deleted_Description, ColumnType.String, 1, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DELETED_ON", TableSetupResources.VersionObject_DeletedOn_Description, ColumnType.Date, 0, KeyColumn.None, true, false));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers ISH_PUBLICATIONOUTPUTOBJECT. LNG_CARD_ID is its UniqueKey, while in
        /// ISH_CONTENTOBJECT that column is part of a combined key.
        /// </summary>
        private void InitializePublicationOutputTable()
        {
            var tableDefinition = new TableDefinition("ISH_PUBLICATIONOUTPUTOBJECT");

            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LOGICAL_CARD_ID", TableSetupResources.PublicationOutputObject_LogicalCardId_Description, ColumnType.Number, 10, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LOGICALID", TableSetupResources.PublicationOutputObject_LogicalId_Description, ColumnType.String, 255, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "ISHTYPE", TableSetupResources.PublicationOutputObject_IshType_Description, ColumnType.String, 80, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "VERSION_CARD_ID", TableSetupResources.PublicationOutputObject_VersionCardId_Description, ColumnType.Number, 10, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "VERSIONNUMBER", TableSetupResources.PublicationOutputObject_VersionNumber_Description, ColumnType.String, 80, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "BRANCHNUMBER", TableSetupResources.PublicationOutputObject_BranchNumber_Description, ColumnType.String, 80, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LNG_CARD_ID", TableSetupResources.PublicationOutputObject_LanguageCardId_Description, ColumnType.Number, 10, KeyColumn.UniqueKey, false, false));
            // OUTPUTFORMAT uses the overload that takes an ISHType value, ISHType.ISHOutputFormat,
            // in place of a string. It is followed by the key role and a single flag instead of
            // two.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "OUTPUTFORMAT", TableSetupResources.PublicationOutputObject_OutputFormat_Description, ColumnType.Number, 10, ISHType.ISHOutputFormat, KeyColumn.None, false));
            // At 1400, LNGCOMBINATION is among the widest string columns. Only DESCRIPTION in
            // ISH_EVENTPROGRESSDETAILS, at 2000, is wider.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LNGCOMBINATION", TableSetupResources.PublicationOutputObject_LanguageCombination_Description, ColumnType.String, 1400, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DELETED", TableSetupResources.PublicationOutputObject_Deleted_Description, ColumnType.String, 1, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DELETED_ON", TableSetupResources.PublicationOutputObject_DeletedOn_Description, ColumnType.Date, 0, KeyColumn.None, true, false));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers the three tables that GetTableDefinition(ISHEventMonitorLevel) returns. Their
        /// names here must stay identical to the literals in that switch, or that method throws
        /// KeyNotFoundException.
        /// </summary>
        private void InitializeEventProgressTables()
        {
            InitializeEventProgressTable();
            InitializeEventProgressDetailsTable();
            InitializeEventProgressDataTable();
        }

        /// <summary>
        /// Registers ISH_EVENTPROGRESS, whose PROGRESSID is the id that the details table's
        /// PROGRESSID and this table's PARENTPROGRESSID match in type and width.
        /// </summary>
        private void InitializeEventProgressTable()
        {
            var tableDefinition = new TableDefinition("ISH_EVENTPROGRESS");
            // This short overload takes a name string in place of a key role and flags. In every
            // use in this class, that string is the table's own name followed by _SEQ, for example
            // "ISH_EVENTPROGRESS_SEQ".
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "PROGRESSID", TableSetupResources.EventProgress_ProgressId_Description, ColumnType.Number, 20, "ISH_EVENTPROGRESS_SEQ"));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EVENTID", TableSetupResources.EventProgress_EventId_Description, ColumnType.String, 255, KeyColumn.None, false, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CREATIONDATE", TableSetupResources.EventProgress_CreationDate_Description, ColumnType.Date, 0, KeyColumn.None, false, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "MODIFICATIONDATE", TableSetupResources.EventProgress_ModificationDate_Description, ColumnType.Date, 0, KeyColumn.None, false, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EVENTTYPE", TableSetupResources.EventProgress_EventType_Description, ColumnType.String, 255, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DESCRIPTION", TableSetupResources.EventProgress_Description_Description, ColumnType.String, 255, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "STATUS", TableSetupResources.EventProgress_Status_Description, ColumnType.String, 1, KeyColumn.None, false, false));
            // USERID passes ISHType.ISHUser, CardValueType.User and a trailing true.
            // ISH_BTTASK.USERID is declared with the same arguments, while
            // ISH_BTAGGREGATION.USERID is a plain Number(10) column.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "USERID", TableSetupResources.EventProgress_UserId_Description, ColumnType.Number, 10, ISHType.ISHUser, KeyColumn.None, false, CardValueType.User, true));
            // PARENTPROGRESSID is a ForeignKey with the same Number(20) as PROGRESSID. It is the
            // only column in this table whose first flag is true.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "PARENTPROGRESSID", TableSetupResources.EventProgress_ParentProgressId_Description, ColumnType.Number, 20, KeyColumn.ForeignKey, true, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "MAXIMUMPROGRESS", TableSetupResources.EventProgress_MaximumProgress_Description, ColumnType.Number, 10, KeyColumn.None, false, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CURRENTPROGRESS", TableSetupResources.EventProgress_CurrentProgress_Description, ColumnType.Number, 10, KeyColumn.None, false, true));
            // DATETIMEKIND is a String(5) column. The details and baseline tables repeat it with
            // the same width.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DATETIMEKIND", TableSetupResources.EventProgress_DateTimeKind_Description, ColumnType.String, 5, KeyColumn.None, false, true));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers ISH_EVENTPROGRESSDETAILS. Its PROGRESSID is marked ForeignKey and reuses the
        /// EventProgress_ProgressId_Description resource of the parent table, and its own DETAILID
        /// uses the short name-string overload.
        /// </summary>
        private void InitializeEventProgressDetailsTable()
        {
            var tableDefinition = new TableDefinition("ISH_EVENTPROGRESSDETAILS");
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "PROGRESSID", TableSetupResources.EventProgress_ProgressId_Description, ColumnType.Number, 20, KeyColumn.ForeignKey, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DETAILID", TableSetupResources.EventProgressDetail_DetailId_Description, ColumnType.Number, 20, "ISH_EVENTPROGRESSDETAILS_SEQ"));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CREATIONDATE", TableSetupResources.EventProgressDetail_CreationDate_Description, ColumnType.Date, 0, KeyColumn.None, false, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "HOSTNAME", TableSetupResources.EventProgressDetail_HostName_Description, ColumnType.String, 255, KeyColumn.None, false, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "ACTION", TableSetupResources.EventProgressDetail_Action_Description, ColumnType.String, 255, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "STATUS", TableSetupResources.EventProgressDetail_Status_Description, ColumnType.String, 1, KeyColumn.None, false, false));
            // DESCRIPTION here is String(2000), the widest column in this class, while DESCRIPTION
            // in ISH_EVENTPROGRESS is String(255).
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DESCRIPTION", TableSetupResources.EventProgressDetail_Description_Description, ColumnType.String, 2000, KeyColumn.None, false, false));
            // EVENTLEVEL and, two lines below, EVENTDATATYPE use a seven-argument overload with a
            // key role and a single flag. Both are Number(2).
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EVENTLEVEL", TableSetupResources.EventProgressDetail_EventLevel_Description, ColumnType.Number, 2, KeyColumn.None, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "PROCESSID", TableSetupResources.EventProgressDetail_ProcessId_Description, ColumnType.Number, 10, KeyColumn.None, false, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "THREADID", TableSetupResources.EventProgressDetail_ThreadId_Description, ColumnType.Number, 10, KeyColumn.None, false, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EVENTDATATYPE", TableSetupResources.EventProgressDetail_EventDataType_Description, ColumnType.Number, 2, KeyColumn.None, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EVENTDATASIZE", TableSetupResources.EventProgressDetail_EventDataSize_Description, ColumnType.Number, 10, KeyColumn.None, false, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DATETIMEKIND", TableSetupResources.EventProgressDetail_DateTimeKind_Description, ColumnType.String, 5, KeyColumn.None, false, true));
            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers ISH_EVENTPROGRESSDATA. Its DETAILID is a UniqueKey of the same Number(20) as
        /// DETAILID in ISH_EVENTPROGRESSDETAILS and reuses that column's description resource. The
        /// EVENTDATA Blob gets an empty description.
        /// </summary>
        private void InitializeEventProgressDataTable()
        {
            var tableDefinition = new TableDefinition("ISH_EVENTPROGRESSDATA");
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DETAILID", TableSetupResources.EventProgressDetail_DetailId_Description, ColumnType.Number, 20, KeyColumn.UniqueKey, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EVENTDATA", string.Empty, ColumnType.Blob, 0, KeyColumn.None, false, false));
            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers five translation tables. Four of them begin with a CARD_ID ForeignKey of
        /// Number(10); ISH_TRANSJOBTEMPLATE has no CARD_ID column.
        /// </summary>
        private void InitializeTranslationJobTables()
        {
            InitializeTranslationJobContainerTable();
            InitializeTranslationJobWorkflowTable();
            InitializeTranslationJobItemTable();
            InitializeExternalTranslationJobTable();
            InitializeTranslationTemplateTable();
        }

        /// <summary>
        /// Registers ISH_TRANSJOBCONTAINER. CONTAINERID uses the name-string overload, and the
        /// container is described by LOGICALID, VERSIONNUMBER and CONTAINERTYPE strings.
        /// </summary>
        private void InitializeTranslationJobContainerTable()
        {
            var tableDefinition = new TableDefinition("ISH_TRANSJOBCONTAINER");

            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CARD_ID", TableSetupResources.TranslationJobContainer_CardId_Description, ColumnType.Number, 10, KeyColumn.ForeignKey, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CONTAINERID", TableSetupResources.TranslationJobContainer_ContainerId_Description, ColumnType.Number, 20, "ISH_TRANSJOBCONTAINER_SEQ"));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LOGICALID", TableSetupResources.TranslationJobContainer_LogicalId_Description, ColumnType.String, 255, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "VERSIONNUMBER", TableSetupResources.TranslationJobContainer_VersionNumber_Description, ColumnType.String, 80, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CONTAINERTYPE", TableSetupResources.TranslationJobContainer_ContainerType_Description, ColumnType.String, 80, KeyColumn.None, false, false));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers ISH_TRANSJOBWORKFLOW. Its LNG is a String(255), unlike the numeric LNG of
        /// ISH_CONTENTOBJECT that carries the "DLANGUAGE" string.
        /// </summary>
        private void InitializeTranslationJobWorkflowTable()
        {
            var tableDefinition = new TableDefinition("ISH_TRANSJOBWORKFLOW");

            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CARD_ID", TableSetupResources.TranslationJobWorkflow_CardId_Description, ColumnType.Number, 10, KeyColumn.ForeignKey, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "WORKFLOWID", TableSetupResources.TranslationJobWorkflow_WorkflowId_Description, ColumnType.Number, 20, "ISH_TRANSJOBWORKFLOW_SEQ"));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "WORKFLOWREF", TableSetupResources.TranslationJobWorkflow_WorkflowReference_Description, ColumnType.String, 255, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LNG", TableSetupResources.TranslationJobWorkflow_Language_Description, ColumnType.String, 255, KeyColumn.None, false, false));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers ISH_TRANSJOBITEM, the largest translation table. TARGETLNG, RESOLUTION and
        /// STATUS use the string-argument overload. Six columns set their first flag to true: EDT,
        /// EXTERNALJOBID, EXTERNALREF, ATTEMPTS, ERROR and EXTERNALSTATUS.
        /// </summary>
        private void InitializeTranslationJobItemTable()
        {
            var tableDefinition = new TableDefinition("ISH_TRANSJOBITEM");

            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CARD_ID", TableSetupResources.TranslationJobItem_CardId_Description, ColumnType.Number, 10, KeyColumn.ForeignKey, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "ITEMID", TableSetupResources.TranslationJobItem_ItemId_Description, ColumnType.Number, 20, "ISH_TRANSJOBITEM_SEQ"));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LOGICALID", TableSetupResources.TranslationJobItem_LogicalId_Description, ColumnType.String, 255, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "VERSIONNUMBER", TableSetupResources.TranslationJobItem_VersionNumber_Description, ColumnType.String, 80, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "TARGETLNG", TableSetupResources.TranslationJobItem_TargetLanguage_Description, ColumnType.Number, 10, "DLANGUAGE", KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "RESOLUTION", TableSetupResources.TranslationJobItem_Resolution_Description, ColumnType.Number, 10, "DRESOLUTION", KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "ISHTYPE", TableSetupResources.TranslationJobItem_IshType_Description, ColumnType.String, 80, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EDT", TableSetupResources.TranslationJobItem_Edt_Description, ColumnType.String, 255, KeyColumn.None, true, false));
            // EXTERNALJOBID has the same Number(20) as EXTERNALJOBID in ISH_EXTERNALTRANSJOB but
            // is declared with KeyColumn.None.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EXTERNALJOBID", TableSetupResources.TranslationJobItem_ExternalJobId_Description, ColumnType.Number, 20, KeyColumn.None, true, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EXTERNALREF", TableSetupResources.TranslationJobItem_ExternalReference_Description, ColumnType.String, 255, KeyColumn.None, true, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "ATTEMPTS", TableSetupResources.TranslationJobItem_Attempts_Description, ColumnType.Number, 10, KeyColumn.None, true, false));
            // STATUS is numeric here and carries "DTRANSJOBITEMSTATUS", while STATUS in the
            // event-progress tables is a String(1).
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "STATUS", TableSetupResources.TranslationJobItem_Status_Description, ColumnType.Number, 10, "DTRANSJOBITEMSTATUS", KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "ERROR", TableSetupResources.TranslationJobItem_Error_Description, ColumnType.String, 255, KeyColumn.None, true, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EXTERNALSTATUS", TableSetupResources.TranslationJobItem_ExternalStatus_Description, ColumnType.String, 255, KeyColumn.None, true, false));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers ISH_EXTERNALTRANSJOB with a CARD_ID ForeignKey, an EXTERNALJOBID that uses the
        /// name-string overload, and a String(255) reference.
        /// </summary>
        private void InitializeExternalTranslationJobTable()
        {
            var tableDefinition = new TableDefinition("ISH_EXTERNALTRANSJOB");

            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CARD_ID", TableSetupResources.ExternalTranslationJob_CardId_Description, ColumnType.Number, 10, KeyColumn.ForeignKey, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EXTERNALJOBID", TableSetupResources.ExternalTranslationJob_ExternalJobId_Description, ColumnType.Number, 20, "ISH_EXTERNALTRANSJOB_SEQ"));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EXTERNALJOBREF", TableSetupResources.ExternalTranslationJob_ExternalJobReference_Description, ColumnType.String, 255, KeyColumn.None, false, false));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers ISH_TRANSJOBTEMPLATE. TEMPLATEID uses the name-string overload, TEMPLATE is a
        /// Blob, and ALIAS is a String(50) whose first flag is true.
        /// </summary>
        private void InitializeTranslationTemplateTable()
        {
            var tableDefinition = new TableDefinition("ISH_TRANSJOBTEMPLATE");

            tableDefinition.Add(new ColumnDefinition(tableDefinition, "TEMPLATEID", TableSetupResources.TranslationTemplate_TemplateId_Description, ColumnType.Number, 20, "ISH_TRANSJOBTEMPLATE_SEQ"));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "TEMPLATE", TableSetupResources.TranslationTemplate_Template_Description, ColumnType.Blob, 0, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "TRANSJOBTYPE", TableSetupResources.TranslationTemplate_TranslationJobType_Description, ColumnType.Number, 10, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "ALIAS", TableSetupResources.TranslationTemplate_Alias_Description, ColumnType.String, 50, KeyColumn.None, true, false));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }


        /// <summary>
        /// Registers ISH_SESSIONSECURITYTOKEN. All three of its columns pass string.Empty as
        /// description instead of a TableSetupResources entry.
        /// </summary>
        private void InitializeSessionSecurityTokenTable()
        {
            var tableDefinition = new TableDefinition("ISH_SESSIONSECURITYTOKEN");

            // TOKENKEY, a String(450), is the table's only key column and is marked UniqueKey.
            // TOKEN is a Blob with its first flag true, and EXPIRYTIME is a Date.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "TOKENKEY", string.Empty, ColumnType.String, 450, KeyColumn.UniqueKey, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "TOKEN", string.Empty, ColumnType.Blob, 0, KeyColumn.None, true, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EXPIRYTIME", string.Empty, ColumnType.Date, 0, KeyColumn.None, false, false));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers the four background-task tables. Only ISH_BTTASK and ISH_BTHISTORY are
        /// reachable through GetTableDefinition(ISHBackgroundTaskLevel), so a rename of either must
        /// also be made in that switch.
        /// </summary>
        private void InitializeBackgroundTaskTables()
        {
            InitializeBackgroundTaskTable();

            InitializeBackgroundTaskDataTable();

            InitializeBackgroundTaskHistoryTable();

            InitializeBackgroundTaskAggregationTable();
        }

        /// <summary>
        /// Registers ISH_BTTASK. TASKID uses the name-string overload, and TASKID in ISH_BTHISTORY
        /// matches its Number(20).
        /// </summary>
        private void InitializeBackgroundTaskTable()
        {
            var tableDefinition = new TableDefinition("ISH_BTTASK");

            tableDefinition.Add(new ColumnDefinition(tableDefinition, "TASKID", TableSetupResources.BackgroundTask_TaskId_Description, ColumnType.Number, 20, "ISH_BTTASK_SEQ"));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "USERID", TableSetupResources.BackgroundTask_UserId_Description, ColumnType.Number, 10, ISHType.ISHUser, KeyColumn.None, false, CardValueType.User, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "HASHID", TableSetupResources.BackgroundTask_HashId_Description, ColumnType.String, 80, KeyColumn.None, true, false));
            // STATUS and EVENTTYPE are Number(10) columns that use the string-argument overload,
            // with "DBACKGROUNDTASKSTATUS" and "DEVENTTYPE".
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "STATUS", TableSetupResources.BackgroundTask_Status_Description, ColumnType.Number, 10, "DBACKGROUNDTASKSTATUS", KeyColumn.None, false, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EVENTTYPE", TableSetupResources.BackgroundTask_EventType_Description, ColumnType.Number, 10, "DEVENTTYPE", KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "TRACKINGID", TableSetupResources.BackgroundTask_TrackingId_Description, ColumnType.Number, 20, KeyColumn.None, false, true));
            // PROGRESSID, INPUTDATAID and OUTPUTDATAID are ForeignKey Number(20) columns, the same
            // width as PROGRESSID in ISH_EVENTPROGRESS and DATAID in ISH_BTDATA. Only the two data
            // ids set the first flag to true.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "PROGRESSID", TableSetupResources.BackgroundTask_ProgressId_Description, ColumnType.Number, 20, KeyColumn.ForeignKey, false, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "INPUTDATAID", TableSetupResources.BackgroundTask_InputData_Description, ColumnType.Number, 20, KeyColumn.ForeignKey, true, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "OUTPUTDATAID", TableSetupResources.BackgroundTask_OutputData_Description, ColumnType.Number, 20, KeyColumn.ForeignKey, true, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CREATIONDATE", TableSetupResources.BackgroundTask_CreationDate_Description, ColumnType.Date, 0, KeyColumn.None, false, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "MODIFICATIONDATE", TableSetupResources.BackgroundTask_ModificationDate_Description, ColumnType.Date, 0, KeyColumn.None, false, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EXECUTEAFTERDATE", TableSetupResources.BackgroundTask_ExecuteAfterDate_Description, ColumnType.Date, 0, KeyColumn.None, false, true));
            // LEASEDON and LEASEDBY are the only non-key columns in this table whose first flag is
            // true.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LEASEDON", TableSetupResources.BackgroundTask_LeasedOn_Description, ColumnType.Date, 0, KeyColumn.None, true, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LEASEDBY", TableSetupResources.BackgroundTask_LeasedBy_Description, ColumnType.String, 80, KeyColumn.None, true, false));
            // CURRENTATTEMPT is a Number(2), the same narrow width as in ISH_BTAGGREGATION.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CURRENTATTEMPT", TableSetupResources.BackgroundTask_CurrentAttempt_Description, ColumnType.Number, 2, KeyColumn.None, false, true));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers ISH_BTDATA with two columns, an id that uses the name-string overload and a
        /// Blob. Both columns have empty descriptions.
        /// </summary>
        private void InitializeBackgroundTaskDataTable()
        {
            var tableDefinition = new TableDefinition("ISH_BTDATA");
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DATAID", string.Empty, ColumnType.Number, 20, "ISH_BTDATA_SEQ"));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DATA", string.Empty, ColumnType.Blob, 0, KeyColumn.None, false, false));
            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers ISH_BTHISTORY, returned for ISHBackgroundTaskLevel.History. TASKID is a
        /// ForeignKey with the same Number(20) as ISH_BTTASK.TASKID.
        /// </summary>
        private void InitializeBackgroundTaskHistoryTable()
        {
            var tableDefinition = new TableDefinition("ISH_BTHISTORY");
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "HISTORYID", TableSetupResources.BackgroundTaskHistory_HistoryId_Description, ColumnType.Number, 20, "ISH_BTHISTORY_SEQ"));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "TASKID", TableSetupResources.BackgroundTaskHistory_TaskId_Description, ColumnType.Number, 20, KeyColumn.ForeignKey, false, false));
            // EXITCODE uses the five-argument overload, giving only type and size. It is the only
            // column in this class declared that way.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EXITCODE", TableSetupResources.BackgroundTaskHistory_ExitCode_Description, ColumnType.Number, 10));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "ERRORNUMBER", TableSetupResources.BackgroundTaskHistory_ErrorNumber_Description, ColumnType.Number, 10, KeyColumn.None, true, false));
            // OUTPUT and ERROR are numeric ForeignKey columns of Number(20), not text columns.
            // Both set the first flag to true.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "OUTPUT", TableSetupResources.BackgroundTaskHistory_Output_Description, ColumnType.Number, 20, KeyColumn.ForeignKey, true, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "ERROR", TableSetupResources.BackgroundTaskHistory_Error_Description, ColumnType.Number, 20, KeyColumn.ForeignKey, true, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "STARTDATE", TableSetupResources.BackgroundTaskHistory_StartDate_Description, ColumnType.Date, 0, KeyColumn.None, false, true));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "ENDDATE", TableSetupResources.BackgroundTaskHistory_EndDate_Description, ColumnType.Date, 0, KeyColumn.None, true, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "HOSTNAME", TableSetupResources.BackgroundTaskHistory_HostName_Description, ColumnType.String, 255, KeyColumn.None, true, false));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers ISH_BTAGGREGATION. Every column has an empty description, and no column other
        /// than the id carries a key role. Its USERID and EVENTTYPE are plain Number columns, and
        /// its INPUTDATAID uses KeyColumn.None, whereas in ISH_BTTASK it is a ForeignKey.
        /// </summary>
        private void InitializeBackgroundTaskAggregationTable()
        {
            var tableDefinition = new TableDefinition("ISH_BTAGGREGATION");
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "AGGREGATIONITEMID", string.Empty, ColumnType.Number, 20, "ISH_BTAGGREGATION_SEQ"));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "EVENTTYPE", string.Empty, ColumnType.Number, 10, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "AGGREGATIONID", string.Empty, ColumnType.String, 50, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "USERID", string.Empty, ColumnType.Number, 10, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "INPUTDATAID", string.Empty, ColumnType.Number, 20, KeyColumn.None, true, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CREATIONDATE", string.Empty, ColumnType.Date, 0, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "MODIFICATIONDATE", string.Empty, ColumnType.Date, 0, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CURRENTATTEMPT", string.Empty, ColumnType.Number, 2, KeyColumn.None, false, false));
            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers the preference set and item tables. SETID in ISH_PREFERENCEITEM is a
        /// ForeignKey with the same Number(20) as SETID in ISH_PREFERENCESET.
        /// </summary>
        private void InitializeIshPreferencesTables()
        {
            InitializeIshPreferenceSetTable();

            InitializeIshPreferenceItemTable();
        }

        /// <summary>
        /// Registers ISH_PREFERENCESET. SETID uses the name-string overload, CARD_ID is a
        /// ForeignKey of Number(10), and NAME is a String(255).
        /// </summary>
        private void InitializeIshPreferenceSetTable()
        {
            var tableDefinition = new TableDefinition("ISH_PREFERENCESET");

            tableDefinition.Add(new ColumnDefinition(tableDefinition, "SETID", TableSetupResources.PreferenceSet_SetId_Description, ColumnType.Number, 20, "ISH_PREFERENCESET_SEQ"));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CARD_ID", TableSetupResources.PreferenceSet_CardId_Description, ColumnType.Number, 10, KeyColumn.ForeignKey, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "NAME", TableSetupResources.PreferenceSet_SetName_Description, ColumnType.String, 255, KeyColumn.None, false, false));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers ISH_PREFERENCEITEM, in which each item pairs a NAME with a VALUE under a
        /// SETID.
        /// </summary>
        private void InitializeIshPreferenceItemTable()
        {
            var tableDefinition = new TableDefinition("ISH_PREFERENCEITEM");

            tableDefinition.Add(new ColumnDefinition(tableDefinition, "ITEMID", TableSetupResources.PreferenceItem_ItemId_Description, ColumnType.Number, 20, "ISH_PREFERENCEITEM_SEQ"));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "SETID", TableSetupResources.PreferenceItem_SetId_Description, ColumnType.Number, 20, KeyColumn.ForeignKey, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "NAME", TableSetupResources.PreferenceItem_ItemName_Description, ColumnType.String, 255, KeyColumn.None, false, false));
            // VALUE is a String(1000) and the only column in this table whose first flag is true.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "VALUE", TableSetupResources.PreferenceItem_ItemValue_Description, ColumnType.String, 1000, KeyColumn.None, true, false));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }

        /// <summary>
        /// Registers ISH_BASELINE. CARD_ID, AUTHOR and SOURCE are all marked ForeignKey, and the
        /// CREATED and MODIFIED dates are followed by a DATETIMEKIND of String(5).
        /// </summary>
        private void InitializeBaselineTable()
        {
            var tableDefinition = new TableDefinition("ISH_BASELINE");

            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CARD_ID", TableSetupResources.Baseline_CardId_Description, ColumnType.Number, 10, KeyColumn.ForeignKey, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "LOGICALID", TableSetupResources.Baseline_LogicalId_Description, ColumnType.String, 255, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "VERSIONNUMBER", TableSetupResources.Baseline_VersionNumber_Description, ColumnType.String, 80, KeyColumn.None, false, false));
            // AUTHOR takes ISHType.ISHUser and CardValueType.User like USERID in
            // ISH_EVENTPROGRESS. Unlike that column, it is a ForeignKey and omits the trailing
            // flag.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "AUTHOR", TableSetupResources.Baseline_Author_Description, ColumnType.Number, 10, ISHType.ISHUser, KeyColumn.ForeignKey, false, CardValueType.User));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "CREATED", TableSetupResources.Baseline_CreationDate_Description, ColumnType.Date, 0, KeyColumn.None, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "MODIFIED", TableSetupResources.Baseline_ModificationDate_Description, ColumnType.Date, 0, KeyColumn.None, false, false));
            // SOURCE is the only column in this class that combines a string argument,
            // "DBASELINEENTRYSOURCE", with KeyColumn.ForeignKey. Every other string-argument
            // column uses None or CombinedKey.
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "SOURCE", TableSetupResources.Baseline_Source_Description, ColumnType.Number, 10, "DBASELINEENTRYSOURCE", KeyColumn.ForeignKey, false, false));
            tableDefinition.Add(new ColumnDefinition(tableDefinition, "DATETIMEKIND", TableSetupResources.Baseline_DateTimeKind_Description, ColumnType.String, 5, KeyColumn.None, false, false));

            _tableDefinitions.Add(tableDefinition.Name, tableDefinition);
        }
    }
}
