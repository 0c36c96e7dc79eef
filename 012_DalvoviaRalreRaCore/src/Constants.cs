/*
 * Holds the fixed values shared across the core: default filter formats and separators, the column
 * names read from working-set, result-set and baseline data, context keys, date-time kind names,
 * and the progress and detail status codes with their one-letter aliases. The class has no access
 * modifier, so it is internal and these names are visible only within this assembly. Every member
 * is a compile-time constant.
 */
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Core
{
    static class Constants
    {
        // Filter
        public const long MaximumFilterQueryLength = 10000;
        /// <summary>
        /// Multiple values are joined by a comma and a space wrapped in ishsep tags, not by a bare
        /// comma.
        /// </summary>
        public const string DefaultMultiValueSeparator = "<ishsep>, </ishsep>";
        /// <summary>
        /// Custom .NET date format: four-digit year, two-digit month and day, a dot, then 24-hour
        /// hours, minutes and seconds, with no other separators.
        /// </summary>
        public const string DefaultDateTimeFormat = "yyyyMMdd.HHmmss";
        /// <summary>
        /// The same date part as DefaultDateTimeFormat, without the dot and time.
        /// </summary>
        public const string DefaultShortDateFormat = "yyyyMMdd";
        /// <summary>
        /// ISO-style form with seven fractional-second digits and the UTC offset from zzz, such as
        /// +01:00.
        /// </summary>
        public const string DefaultExtendedDateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffffffzzz";
        /// <summary>
        /// The decimal and group separators are swapped compared with the invariant culture, so one
        /// thousand two hundred thirty-four and a half reads 1.234,5 rather than 1,234.5.
        /// </summary>
        public const string DefaultNumberDecimalSeparator = ",";
        public const string DefaultNumberGroupSeparator = ".";
        public const string DefaultFilterResultSetQueryTableAlias = "co";
        /// <summary>
        /// Marker text enclosed by #!# on both sides, so it cannot be confused with plain query
        /// text.
        /// </summary>
        public const string FilterQueryCardListPlaceHolder = "#!#FilterQueryClause:CardList#!#";
        // Working Set
        public const string WorkingSetColumnNameCardId = "CARDID";
        public const string WorkingSetColumnNameCardType = "CARDTYPE";
        public const string WorkingSetColumnNameIshLevel = "ISHLEVEL";
        public const string WorkingSetColumnNameFieldId = "FIELDID";
        public const string WorkingSetColumnNameFieldElement = "FIELDELEMENT";
        public const string WorkingSetColumnNameFieldType = "FIELDTYPE";
        public const string WorkingSetColumnNameValueTable = "VALUETABLE";
        // Result Sets
        public const string ResultSetColumnNameFieldId = "FIELD_ID";
        public const string ResultSetColumnNameCardId = "CARD_ID";
        public const string ResultSetColumnNameValueSeq = "VALUE_SEQ";
        public const string ResultSetColumnNameValue = "VALUE";
        public const string ResultSetColumnNameDateTimeKind = "DATETIMEKIND";
        public const string FilterResultSetColumnNameLogicalId = "LOGICALID";
        public const string FilterResultSetColumnNameLogicalCardId = "LOGICAL_CARD_ID";
        public const string FilterResultSetColumnNameVersionCardId = "VERSION_CARD_ID";
        public const string FilterResultSetColumnNameLanguageCardId = "LNG_CARD_ID";
        public const string FilterResultSetColumnNameNoneCardId = "NONE_CARD_ID";
        public const string FilterResultSetColumnNameIshType = "ISHTYPE";
        public const string AnnotationResultSetColumnNameAnnotationCardId = "ANNOTATION_CARD_ID";
        public const string AnnotationResultSetColumnNameAnnotationReplyCardId = "REPLY_CARD_ID";
        public const string ProjectResultSetColumnNameProjectCardId = "PROJECT_CARD_ID";
        public const string ProjectResultSetColumnNameAssigneeCardId = "ASSIGNEE_CARD_ID";
        public const string RelationFilterResultSetColumnNameFilteredValue = "FILTEREDVALUE";
        /// <summary>
        /// Same text as WorkingSetColumnNameCardId and LevelCardResultSetColumnNameCardId. The
        /// ISHTYPE on the next line also matches FilterResultSetColumnNameIshType.
        /// </summary>
        public const string RelationFilterResultSetColumnNameCardId = "CARDID";
        public const string RelationFilterResultSetColumnNameIshType = "ISHTYPE";
        public const string FilterResultSetColumnNameRevisionId = "REVISIONID";
        public const string FilterResultSetColumnNameRevisionCardId = "REVISION_CARD_ID";
        public const string FilterResultSetColumnNamePageId = "PAGE_ID";
        public const string FilterResultSetColumnNamePageLength = "PAGE_LENGTH";
        public const string FilterResultSetColumnNameEDTCardId = "EDT_CARD_ID";
        public const string LevelCardResultSetColumnNameCardId = "CARDID";
        public const string LevelCardResultSetColumnNameCardElement = "CARDELEMENT";
        public const string LevelCardResultSetColumnNameCardTypeId = "CARDTYPEID";
        /// <summary>
        /// The user context reads its card id from a USERID column, not from CARDID.
        /// </summary>
        public const string UserContextResultSetColumnNameCardId = "USERID";
        public const string UserContextResultSetColumnNameUserName = "USERNAME";
        /// <summary>
        /// Card value management uses the bare names ID, ELEMENT, LABEL and VALUE. Its card type
        /// column shares CARDTYPEID with the level-card result set, and VALUE matches
        /// ResultSetColumnNameValue.
        /// </summary>
        public const string CardValueManagementResultSetColumnNameCardId = "ID";
        public const string CardValueManagementResultSetColumnNameCardElement = "ELEMENT";
        public const string CardValueManagementResultSetColumnNameCardLabel = "LABEL";
        public const string CardValueManagementResultSetColumnNameCardValue = "VALUE";
        public const string CardValueManagementResultSetColumnNameCardType = "CARDTYPEID";

        // Baseline
        public const string BaselineResultSetColumnNameLogicalId = "LOGICALID";
        public const string BaselineResultSetColumnNameVersionNumber = "VERSIONNUMBER";
        public const string BaselineResultSetColumnNameAuthor = "AUTHOR";
        public const string BaselineResultSetColumnNameCreationDate = "CREATED";
        public const string BaselineResultSetColumnNameModificationDate = "MODIFIED";
        public const string BaselineResultSetColumnNameSource = "SOURCE";
        public const string BaselineResultSetColumnNameLogicalCardId = "LOGICAL_CARD_ID";
        public const string BaselineResultSetColumnNameVersionCardId = "VERSION_CARD_ID";
        public const string BaselineResultSetColumnNameIshType = "ISHTYPE";
        public const string BaselineResultSetColumnNameDateTimeKind = "DATETIMEKIND";

        // context
        public const string BlockTimeStampContextKey = "BlockTimeStamp";
        public const string BlockNameContextKey = "BlockName";

        // Status for Publication Logging database table 
        public const string DateTimeKindUTCName = "UTC";
        public const string DateTimeKindLocalName = "LOCAL";

        /// <summary>
        /// Progress statuses cover success, failure, error, warning, calculate and busy; detail
        /// statuses cover success, failure, error, warning and information.
        /// </summary>
        public const string ProgressStatusSuccess = "SUCCESS";
        /// <summary>
        /// Each status has a one-letter alias equal to its first letter. Within the progress set
        /// the six aliases S, F, W, C, B and E are all distinct.
        /// </summary>
        public const string ProgressStatusSuccessAlias = "S";

        public const string ProgressStatusFailed = "FAILED";
        public const string ProgressStatusFailedAlias = "F";

        public const string ProgressStatusWarning = "WARNING";
        public const string ProgressStatusWarningAlias = "W";

        public const string ProgressStatusCalculate = "CALCULATE";
        public const string ProgressStatusCalculateAlias = "C";

        public const string ProgressStatusBusy = "BUSY";
        public const string ProgressStatusBusyAlias = "B";

        public const string ProgressStatusError = "ERROR";
        public const string ProgressStatusErrorAlias = "E";

        /// <summary>
        /// Detail statuses use exactly the same strings as the progress set for success, failed,
        /// warning and error, so a stored code alone does not show which set it came from.
        /// </summary>
        public const string DetailStatusSuccess = "SUCCESS";
        public const string DetailStatusSuccessAlias = "S";

        public const string DetailStatusFailed = "FAILED";
        public const string DetailStatusFailedAlias = "F";

        public const string DetailStatusWarning = "WARNING";
        public const string DetailStatusWarningAlias = "W";

        public const string DetailStatusError = "ERROR";
        public const string DetailStatusErrorAlias = "E";

        public const string DetailStatusInformation = "INFORMATION";
        public const string DetailStatusInformationAlias = "I";
    }
}
