using System;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// Enumerates the format of a dataobject
    /// </summary>
    public enum IshDataFormat
    {
        /// <summary>
        /// Members start at 0 and follow declaration order, so reordering changes the stored
        /// values.
        /// </summary>
        Xml,
        Text,
        Other
    }

    /// <summary>
    /// Member names are lowercase, apparently so they match XML attribute values directly, and
    /// renaming one changes that format.
    /// </summary>
    public enum IshSearchOperator
    {
        contains,
        notcontains,
        equal,
        notequal,
        greaterthan,
        lessthan,
        greaterthanorequal,
        lessthanorequal,
        exists
    }

    public enum IshSearchSortOrder
    {
        asc,
        desc
    }

    /// <summary>
    /// Lowercase names match the query element names "and" and "or"; ishfield names the field
    /// token.
    /// </summary>
    public enum IshSearchTokenType
    {
        and,
        or,
        ishfield
    }

    /// <summary>
    /// Indicates the version filter state used in a search query
    /// </summary>
    public enum IshVersionFilter
    {
        /// <summary>
        /// Indicates to query all versions. Search query defaults to this option.
        /// </summary>
        AllVersions,

        /// <summary>
        /// Indicates to query only the latest version. 
        /// </summary>
        LatestVersion
    }

    /// <summary>
    /// Specifies the log type
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// Lowercase names appear to be written as the log's type text.
        /// </summary>
        error,
        warning,
        message,
        info
    }

    /// <summary>
    /// Identifies the schema of an xml fragment.
    /// </summary>
    public enum SchemaId
    {
        /// <summary>
        /// Members get implicit values by position, so new entries belong at the end to keep
        /// existing values stable.
        /// </summary>
        ISHObjects,
        ISHGeneralFields,
        ISHGeneralRequestedFields,
        ISHGeneralFilterFields,
        ISHNoneFields,
        ISHNoneRequestedFields,
        ISHNoneFilterFields,
        ISHAnnotationFields,
        ISHAnnotationRequestedFields,
        ISHAnnotationFilterFields,
        ISHObjectsEDT,
        ISHObjectsOutputFormat,
        ISHObjectsBaseline,
        ISHObjectsFolderLocation,
        ISHObjectsUser,
        ISHObjectsUserGroup,
        ISHObjectsUserRole,
        ISHObjectsConfiguration,
        ISHObjectsTranslationJob,
        ISHObjectsRevisionInfo,
        ISHObjectsAnnotation,
        ISHDataObject,
        ISHDataObjects,
        ISHFolders,
        ISHFolder,
        ISHFolderQuery,
        ISHBaselineContent,
        ISHBaselineReport_In,
        ISHBaselineReport_Out,
        ISHBaselineModifications,
        ISHBaselineFreezeReport,
        ISHLogObject,
        ISHSearchQuery,
        ISHSearchResults,
        ISHEvents,
        ISHEventRequestedFields,
        ISHEventFilterFields,
        ISHApplicationSettings,
        ISHLovs,
        ISHLovValues,
        ISHTranslationJobContainers_In,
        ISHTranslationJobWorkflows_In,
        ISHTranslationJobContainers_Out,
        ISHTranslationJobWorkflows_Out,
        ISHTranslationJobItems,
        ISHTranslationTemplates_In,
        ISHTranslationTemplates_Out,
        ISHTranslationJobExternalJobs,
        ISHTranslationStatuses,
        ISHBackgroundTasks,
        ISHBackgroundTaskFields,
        ISHBackgroundTaskFilterFields,
        ISHBackgroundTaskDataObjects,
        ISHFieldTags_In,
        ISHSmartTagFieldTags_In,
        ISHFieldTags_Out,
        ISHFieldTagValidations_Out,
        ISHMetadataBindingFields,
        ISHFieldSetup,
        ISHPreferences,
        ISHPublishLogObject,
        ISHPublishLogObjects,
        ISHParameters,
        ISHPublishReportDataObjects
    }
    
    /// <summary>
    /// Specify StringConformMode used creating metadata writing io
    /// </summary>
    [Flags]
    public enum StringConformMode
    {
        /// <summary>
        /// The metadata item is a plain metadata item, not special handling required. 
        /// </summary>
        None = 0,
        /// <summary>
        /// The metadata item is a filename metadata item and special handling of / would be required as it's indented to be a file name. 
        /// </summary>
        FileName = 1 << 0,
        /// <summary>
        /// The metadata item is a list of values, not seen as single LOV value but CSV multiple values (like hierarchical search word tag)
        /// </summary>
        SingleValue = 1 << 1,
        /// <summary>
        /// The metadata item is a LovValue, means single value without commas
        /// </summary>
        LovValue = 1 << 2,
        /// <summary>
        /// The metadata item is declared as long or number and should only contain a numerical value. Non digits get removed no commas are allowed.  
        /// </summary>
        NonNumerical = 1 << 3,
        /// <summary>
        /// The metadata item is displayed within an XML attribute, and special characters should be escaped. 
        /// </summary>
        XmlText = 1 << 4,
        /// <summary>
        /// The metadata item is an object name kept as a list-of-values label (like a baseline name): a single value of at most 255 characters that can be written as XML text.
        /// </summary>
        Name = SingleValue | LovValue | XmlText
    }
}
