/*
 * Holds database object names as public string constants grouped by area: search tables with the
 * fixed columns of the logical-object view, event progress, page blobs, translation jobs,
 * baselines, session tokens, background tasks and preference sets. Each group gives a table name
 * and its column names, and many groups also give a sequence name and short element prefixes. The
 * class keeps no state and has no methods, so callers simply read the constants. Because they are
 * const, each value is copied into every compiled caller, and a changed value reaches another
 * assembly only after that assembly is rebuilt.
 */
namespace Dalvovia.RalreRa.Configuration.Common
{
    /// <summary>
    /// Facade pattern as named constants only, resource strings name of resource should be less than 30 characters
    ///
    /// Should become a part of the TableSetup class as output of parsing the TableConfiguration.xml file
    /// </summary>
    public static class TableNames
    {
        /// <summary>
        /// A single underscore. Every table and column name in this class also contains or may
        /// contain underscores, as in ISH_CONTENTOBJECT or CARD_ID, so this separator alone does
        /// not mark where one name ends inside a joined string.
        /// </summary>
        public const string TableColumnAliasSeparator = "_";

        #region Search tables/columns
        /// <summary>
        /// Three physical tables with the ISH_ prefix, plus the logical-object entry below, which
        /// is the only one in this group named with a V_ prefix.
        /// </summary>
        public const string ContentObjectTable = "ISH_CONTENTOBJECT";
        public const string LogicalObjectTable = "V_ISH_LOGICALOBJECT";
        public const string VersionObjectTable = "ISH_VERSIONOBJECT";
        public const string PublicationOutputObjectTable = "ISH_PUBLICATIONOUTPUTOBJECT";

        // Fixed combinations with V_ISH_LOGICALOBJECT database view and not driven by TableConfiguration.xml
        public const string ColumnNameCardElement = "IS_NAME";
        /// <summary>
        /// Several groups below reuse the same literal values, such as CARD_ID, LOGICALID,
        /// VERSIONNUMBER and LNG. Two constants with equal values therefore cannot tell the tables
        /// apart, and a search for a literal value finds more than this group.
        /// </summary>
        public const string ColumnNameCardId = "CARD_ID";
        public const string ColumnNameValue = "VALUE";
        public const string ColumnNameLogicalId = "LOGICALID";
        public const string ColumnNameLogicalCardId = "LOGICAL_CARD_ID";
        public const string ColumnNameVersionCardId = "VERSION_CARD_ID";
        public const string ColumnNameLanguageCardId = "LNG_CARD_ID";
        public const string ColumnNameNoneCardId = "NONE_CARD_ID";
        public const string ColumnNameIshType = "ISHTYPE";
        public const string ColumnNameIshTypeId = "ISHTYPEID";
        public const string ColumnNameLanguage = "LNG";
        public const string ColumnNameResolution = "RESOLUTION";
        public const string ColumnNameLanguageCombination = "LNGCOMBINATION";
        public const string ColumnNameOutputFormat = "OUTPUTFORMAT";
        public const string ColumnNameVersionNumber = "VERSIONNUMBER";
        public const string ColumnNameBranchNumber = "BRANCHNUMBER";
        public const string ColumnNameSortVersion = "SORTVERSION";
        public const string ColumnNameCombinationKey = "COMBINATIONKEY";
        /// <summary>
        /// DELETED and DELETED_ON form a pair of columns on the view, a flag column and its time
        /// column by name, and have no table-specific variants elsewhere in this class.
        /// </summary>
        public const string ColumnNameDeleted = "DELETED";
        public const string ColumnNameDeletedOn = "DELETED_ON";


        #endregion Search tables/columns

        #region EventProgress
        /// <summary>
        /// The column constants that follow are shared by all three event progress tables and are
        /// not split per table. This class does not record which table owns a column such as
        /// DETAILID or EVENTDATA.
        /// </summary>
        public const string EventProgressTable = "ISH_EVENTPROGRESS";
        public const string EventProgressDetailsTable = "ISH_EVENTPROGRESSDETAILS";
        public const string EventProgressDataTable = "ISH_EVENTPROGRESSDATA";

        public const string EventProgressColumnNameProgressId = "PROGRESSID";
        public const string EventProgressColumnNameDetailId = "DETAILID";
        public const string EventProgressColumnNameEventId = "EVENTID";
        public const string EventProgressColumnNameCreationDate = "CREATIONDATE";
        public const string EventProgressColumnNameModificationDate = "MODIFICATIONDATE";
        public const string EventProgressColumnNameEventType = "EVENTTYPE";
        public const string EventProgressColumnNameDescription = "DESCRIPTION";
        public const string EventProgressColumnNameStatus = "STATUS";
        public const string EventProgressColumnNameUserId = "USERID";
        public const string EventProgressColumnNameParentProgressId = "PARENTPROGRESSID";
        /// <summary>
        /// The constant names end in Maximum and Current, but the column values are MAXIMUMPROGRESS
        /// and CURRENTPROGRESS. Go by the values when writing SQL by hand.
        /// </summary>
        public const string EventProgressColumnNameMaximum = "MAXIMUMPROGRESS";
        public const string EventProgressColumnNameCurrent = "CURRENTPROGRESS";
        public const string EventProgressColumnNameHostName = "HOSTNAME";
        public const string EventProgressColumnNameAction = "ACTION";
        public const string EventProgressColumnNameEventLevel = "EVENTLEVEL";
        public const string EventProgressColumnNameProcessId = "PROCESSID";
        public const string EventProgressColumnNameThreadId = "THREADID";
        public const string EventProgressColumnNameEventDataType = "EVENTDATATYPE";
        public const string EventProgressColumnNameEventDataSize = "EVENTDATASIZE";
        public const string EventProgressColumnNameEventData = "EVENTDATA";
        /// <summary>
        /// The same DATETIMEKIND value is used by the Baseline group, so both areas read and write
        /// a column with this name next to their date columns.
        /// </summary>
        public const string EventProgressColumnNameDateTimeKind = "DATETIMEKIND";

        /// <summary>
        /// One prefix for each event progress table, in the same order as the table constants
        /// above: PROG, DET and DATA.
        /// </summary>
        public const string EventProgressElementPreFix = "PROG";
        public const string EventProgressDetailElementPreFix = "DET";
        public const string EventProgressDataElementPreFix = "DATA";

        /// <summary>
        /// Every sequence name in this class is its table name plus _SEQ; for example,
        /// ISH_EVENTPROGRESSDETAILS plus _SEQ gives ISH_EVENTPROGRESSDETAILS_SEQ. At 28 characters
        /// it is the longest name here, which keeps it inside the 30-character limit stated above.
        /// The data table has no sequence constant.
        /// </summary>
        public const string EventProgressSequenceNameProcessId = "ISH_EVENTPROGRESS_SEQ";
        public const string EventProgressDetailSequenceNameDetailId = "ISH_EVENTPROGRESSDETAILS_SEQ";

        #endregion EventProgress

        #region DataBase AllPages
        /// <summary>
        /// Unlike the other tables, this one has no ISH_ prefix. The blob constant maps to the
        /// PAGE_FILE column, and PAGE_LENGTH is kept as a separate column beside it.
        /// </summary>
        public const string AllPagesTable = "ALL_PAGES";
        public const string AllPagesColumnNamePageId = "PAGE_ID";
        public const string AllPagesColumnNamePageLength = "PAGE_LENGTH";
        public const string AllPagesColumnNameBlob = "PAGE_FILE";
        #endregion DataBase AllPages

        #region Translation Job

        /// <summary>
        /// The template table is ISH_TRANSJOBTEMPLATE, although its constants below are named
        /// TranslationTemplate. Match them by value when tracing SQL back to this class.
        /// </summary>
        public const string TranslationJobContainerTable = "ISH_TRANSJOBCONTAINER";
        public const string TranslationJobWorkflowTable = "ISH_TRANSJOBWORKFLOW";
        public const string TranslationJobItemTable = "ISH_TRANSJOBITEM";
        public const string ExternalTranslationJobTable = "ISH_EXTERNALTRANSJOB";
        public const string TranslationTemplateTable = "ISH_TRANSJOBTEMPLATE";

        public const string TranslationJobContainerColumnNameContainerId = "CONTAINERID";
        /// <summary>
        /// CARD_ID appears again for every translation table except the template table, with
        /// identical values. Each table has its own constant so that one table's column can be
        /// renamed without affecting the others.
        /// </summary>
        public const string TranslationJobContainerColumnNameCardId = "CARD_ID";
        public const string TranslationJobContainerColumnNameLogicalId = "LOGICALID";
        public const string TranslationJobContainerColumnNameVersionNumber = "VERSIONNUMBER";
        public const string TranslationJobContainerColumnNameContainerType = "CONTAINERTYPE";
        public const string TranslationJobContainerSequenceNameContainerId = "ISH_TRANSJOBCONTAINER_SEQ";

        public const string TranslationJobWorkflowColumnNameWorkflowId = "WORKFLOWID";
        public const string TranslationJobWorkflowColumnNameCardId = "CARD_ID";
        public const string TranslationJobWorkflowColumnNameWorkflowRef = "WORKFLOWREF";
        public const string TranslationJobWorkflowColumnNameLanguage = "LNG";
        public const string TranslationJobWorkflowSequenceNameWorkflowId = "ISH_TRANSJOBWORKFLOW_SEQ";

        public const string TranslationJobItemColumnNameItemId = "ITEMID";
        public const string TranslationJobItemColumnNameCardId = "CARD_ID";
        public const string TranslationJobItemColumnNameLogicalId = "LOGICALID";
        public const string TranslationJobItemColumnNameVersionNumber = "VERSIONNUMBER";
        public const string TranslationJobItemColumnNameTargetLanguage = "TARGETLNG";
        public const string TranslationJobItemColumnNameResolution = "RESOLUTION";
        public const string TranslationJobItemColumnNameIshType = "ISHTYPE";
        public const string TranslationJobItemColumnNameEdt = "EDT";
        /// <summary>
        /// The item table and the external job table both carry EXTERNALJOBID. The two constants
        /// are separate but hold equal values.
        /// </summary>
        public const string TranslationJobItemColumnNameExternalJobId = "EXTERNALJOBID";
        public const string TranslationJobItemColumnNameExternalRef = "EXTERNALREF";
        public const string TranslationJobItemColumnNameStatus = "STATUS";
        public const string TranslationJobItemColumnNameAttempts = "ATTEMPTS";
        public const string TranslationJobItemColumnNameError = "ERROR";
        public const string TranslationJobItemColumnNameExternalStatus = "EXTERNALSTATUS";
        public const string TranslationJobItemSequenceNameItemId = "ISH_TRANSJOBITEM_SEQ";

        public const string ExternalTranslationJobColumnNameExternalJobId = "EXTERNALJOBID";
        public const string ExternalTranslationJobColumnNameCardId = "CARD_ID";
        public const string ExternalTranslationJobColumnNameExternalJobRef = "EXTERNALJOBREF";
        public const string ExternalTranslationJobSequenceNameExternalJobId = "ISH_EXTERNALTRANSJOB_SEQ";

        /// <summary>
        /// The key column is TEMPLATEID, and the table's sequence follows the table-name-plus-_SEQ
        /// pattern: ISH_TRANSJOBTEMPLATE_SEQ.
        /// </summary>
        public const string TranslationTemplateColumnNameTemplateId = "TEMPLATEID";
        public const string TranslationTemplateColumnNameTemplate = "TEMPLATE";
        public const string TranslationTemplateColumnNameTransJobType = "TRANSJOBTYPE";
        public const string TranslationTemplateColumnNameAlias = "ALIAS";
        public const string TranslationTemplateSequenceNameTranslationTemplateId = "ISH_TRANSJOBTEMPLATE_SEQ";

        #endregion Translation Job

        #region Baseline

        public const string BaselineTable = "ISH_BASELINE";
        public const string BaselineColumnNameCardId = "CARD_ID";
        public const string BaselineColumnNameLogicalId = "LOGICALID";
        public const string BaselineColumnNameVersionNumber = "VERSIONNUMBER";
        public const string BaselineColumnNameAuthor = "AUTHOR";
        /// <summary>
        /// These date columns are named CREATED and MODIFIED, not CREATIONDATE and MODIFICATIONDATE
        /// as in the event progress and background task tables.
        /// </summary>
        public const string BaselineColumnNameCreationDate = "CREATED";
        public const string BaselineColumnNameModificationDate = "MODIFIED";
        public const string BaselineColumnNameSource = "SOURCE";
        public const string BaselineColumnNameDateTimeKind = "DATETIMEKIND";

        #endregion Baseline

        #region SessionSecurityToken

        /// <summary>
        /// No sequence name is defined for this table. Its key column is TOKENKEY, and EXPIRYTIME
        /// sits beside the TOKEN column.
        /// </summary>
        public const string SessionSecurityTokenTable = "ISH_SESSIONSECURITYTOKEN";
        public const string SessionSecurityTokenColumnNameKey = "TOKENKEY";
        public const string SessionSecurityTokenColumnNameToken = "TOKEN";
        public const string SessionSecurityTokenColumnNameExpiryTime = "EXPIRYTIME";

        #endregion SessionSecurityToken

        #region BackgroundTask

        /// <summary>
        /// Only the task and history tables get element prefixes, TASK and HIST. The data and
        /// aggregation tables have none.
        /// </summary>
        public const string BackgroundTaskElementPreFix = "TASK";
        public const string BackgroundTaskHistoryElementPreFix = "HIST";
        public const string BackgroundTaskTable = "ISH_BTTASK";
        public const string BackgroundTaskColumnNameTaskId = "TASKID";
        public const string BackgroundTaskColumnNameUserId = "USERID";
        public const string BackgroundTaskColumnNameHashId = "HASHID";
        public const string BackgroundTaskColumnNameStatus = "STATUS";
        public const string BackgroundTaskColumnNameEventType = "EVENTTYPE";
        public const string BackgroundTaskColumnNameTrackingId = "TRACKINGID";
        public const string BackgroundTaskColumnNameProgressId = "PROGRESSID";
        /// <summary>
        /// The constant names end in InputData and OutputData, but the column values are
        /// INPUTDATAID and OUTPUTDATAID. The aggregation table below uses the same INPUTDATAID
        /// value.
        /// </summary>
        public const string BackgroundTaskColumnNameInputData = "INPUTDATAID";
        public const string BackgroundTaskColumnNameOutputData = "OUTPUTDATAID";
        public const string BackgroundTaskColumnNameCreationDate = "CREATIONDATE";
        public const string BackgroundTaskColumnNameModificationDate = "MODIFICATIONDATE";
        public const string BackgroundTaskColumnNameExecuteAfterDate = "EXECUTEAFTERDATE";
        public const string BackgroundTaskColumnNameLeasedOn = "LEASEDON";
        public const string BackgroundTaskColumnNameLeasedBy = "LEASEDBY";
        public const string BackgroundTaskColumnNameCurrentAttempt = "CURRENTATTEMPT";
        public const string BackgroundTaskSequenceNameTaskId = "ISH_BTTASK_SEQ";

        public const string BackgroundTaskDataTable = "ISH_BTDATA";
        public const string BackgroundTaskDataColumnNameDataId = "DATAID";
        public const string BackgroundTaskDataColumnNameData = "DATA";
        public const string BackgroundTaskDataSequenceNameDataId = "ISH_BTDATA_SEQ";

        public const string BackgroundTaskHistoryTable = "ISH_BTHISTORY";
        public const string BackgroundTaskHistoryColumnNameHistoryId = "HISTORYID";
        public const string BackgroundTaskHistoryColumnNameTaskId = "TASKID";
        public const string BackgroundTaskHistoryColumnNameExitCode = "EXITCODE";
        public const string BackgroundTaskHistoryColumnNameErrorNumber = "ERRORNUMBER";
        public const string BackgroundTaskHistoryColumnNameOutput = "OUTPUT";
        public const string BackgroundTaskHistoryColumnNameError = "ERROR";
        public const string BackgroundTaskHistoryColumnNameStartDate = "STARTDATE";
        public const string BackgroundTaskHistoryColumnNameEndDate = "ENDDATE";
        public const string BackgroundTaskHistoryColumnNameHostName = "HOSTNAME";
        public const string BackgroundTaskHistorySequenceNameHistoryId = "ISH_BTHISTORY_SEQ";

        /// <summary>
        /// The aggregation table repeats several task column values, such as EVENTTYPE, USERID,
        /// INPUTDATAID, CREATIONDATE and CURRENTATTEMPT, through its own constants.
        /// </summary>
        public const string BackgroundTaskAggregationTable = "ISH_BTAGGREGATION";
        public const string BackgroundTaskAggregationColumnNameAggregationItemId = "AGGREGATIONITEMID";
        public const string BackgroundTaskAggregationColumnNameEventType = "EVENTTYPE";
        public const string BackgroundTaskAggregationColumnNameAggregationId = "AGGREGATIONID";
        public const string BackgroundTaskAggregationColumnNameUserId = "USERID";
        public const string BackgroundTaskAggregationColumnNameInputData = "INPUTDATAID";
        public const string BackgroundTaskAggregationColumnNameCreationDate = "CREATIONDATE";
        public const string BackgroundTaskAggregationColumnNameCurrentAttempt = "CURRENTATTEMPT";
        public const string BackgroundTaskAggregationColumnNameModificationDate = "MODIFICATIONDATE";
        public const string BackgroundTaskAggregationSequenceNameAggregationItemId = "ISH_BTAGGREGATION_SEQ";
        #endregion BackgroundTask

        #region PrefernceSet / PrefernceItem
        public const string IshPreferenceSetTable = "ISH_PREFERENCESET";
        public const string IshPreferenceSetColumnNameSetId = "SETID";
        public const string IshPreferenceSetColumnNameCardId = "CARD_ID";
        public const string IshPreferenceSetColumnNameSetName = "NAME";
        public const string IshPreferenceSetSequenceNameSetId = "ISH_PREFERENCESET_SEQ";

        public const string IshPreferenceItemTable = "ISH_PREFERENCEITEM";
        /// <summary>
        /// ITEMID is also the translation job item key value, and NAME is used by both the
        /// preference set and the preference item tables.
        /// </summary>
        public const string IshPreferenceItemColumnNameItemId = "ITEMID";
        public const string IshPreferenceItemColumnNameSetId = "SETID";
        public const string IshPreferenceItemColumnNameItemName = "NAME";
        /// <summary>
        /// Same VALUE literal as ColumnNameValue in the search group.
        /// </summary>
        public const string IshPreferenceItemColumnNameItemValue = "VALUE";
        public const string IshPreferenceItemSequenceNameItemId = "ISH_PREFERENCEITEM_SEQ";
        #endregion PrefernceSet / PrefernceItem
    }
}
