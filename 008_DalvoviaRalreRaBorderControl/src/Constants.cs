using System;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// Method parameters, enumerations and class- related constants
    /// </summary>
    public static class Constants
    {
        #region IshField Constants
        /// <summary>
        /// Used to build the key string for the fields. Needs to be allways unique.
        /// </summary>
        public const string KeySeparator = "=";
        /// <summary>
        /// Separator used in the dictionary of the ishFieldsDictionary in the IshObject class
        /// </summary>
        public const string KeyFieldsDictionarySeparator = "=";

        /// <summary>
        /// Attribute that represents an ISH Reference in the ISHFields XML Format.
        /// </summary>
        public const string IshReferenceAttribute = "ishref";

        /// <summary>
        /// IshField type 'string'.
        /// </summary>
        public const string IshFieldTypeString = "string";

        /// <summary>
        /// IshField type 'longtext'.
        /// </summary>
        public const string IshFieldTypeLongText = "longtext";

        /// <summary>
        /// IshField type 'datetime'.
        /// </summary>
        public const string IshFieldTypeDateTime = "datetime";

        /// <summary>
        /// IshField type 'number'.
        /// </summary>
        public const string IshFieldTypeNumber = "number";

        /// <summary>
        /// IshField type 'long'.
        /// </summary>
        public const string IshFieldTypeLong = "long";

        /// <summary>
        /// IshField type 'ishreference'.
        /// </summary>
        public const string IshFieldTypeIshReference = "ishreference";

        /// <summary>
        /// IshField type 'ishmetadatabinding'.
        /// </summary>
        public const string IshFieldTypeIshMetadataBinding = "ishmetadatabinding";
        #endregion

        #region Logging Constants
        
        /// <summary>
        /// Xml element that forms the root of the logger xml
        /// </summary>
        public const string LoggerRootNode = "logger";

        /// <summary>
        /// Attribute to identify the name of the logger object
        /// </summary>
        public const string ApplicationNameAttribute = "applicationname";

        /// <summary>
        /// Attribute to identify the id of the user that has caused the logging
        /// </summary>
        public const string UserIdAttribute = "userid";

        /// <summary>
        /// Xml element to identify the logs
        /// </summary>
        public const string LogsNode = "logs";

        /// <summary>
        /// Xml attribute to identify the log's serverrequestid.This is related to Ralrera CMS.
        /// </summary>
        public const string ServerRequestIdAttribute = "serverrequestid";

        /// <summary>
        /// Xml attribute to identify the log's host name. This is related to Ralrera CMS.
        /// </summary>
        public const string ServerHostNameAttribute = "serverhostname";

        /// <summary>
        /// Xml attribute to identify the log's id
        /// </summary>
        public const string LogIdAttribute = "logid";

        /// <summary>
        /// Xml attribute to identify the log's status
        /// </summary>
        public const string StatusAttribute = "status";

        /// <summary>
        /// Xml attribute to identify the log's resource id
        /// </summary>
        public const string ResourceIdAttribute = "resourceid";

        /// <summary>
        /// Xml attribute to identify the log's resource library
        /// </summary>
        public const string ResourceLibAttribute = "resourcelib";

        /// <summary>
        /// Xml attribute to identify the log's error number
        /// </summary>
        public const string ErrorNumberAttribute = "number";

        /// <summary>
        /// Xml node to identify the log's basedescription
        /// </summary>
        public const string BaseErrorDescriptionNode = "basedescription";

        /// <summary>
        /// Xml node to identify the log's error description
        /// </summary>
        public const string ErrorDescriptionNode = "desc";
        /// <summary>
        /// Xml node to identify the log's error parameter
        /// </summary>
        public const string ParameterNode = "param";
        /// <summary>
        /// Xml attribute to identify the log's error parameter
        /// </summary>
        public const string ParameterNameAttribute = "paramname";
        /// <summary>
        /// Xml attribute to identify the log's error parameter
        /// </summary>
        public const string ParameterTypeAttribute = "paramtype";
        /// <summary>
        /// Xml node to identify the log's relatedinfo element
        /// </summary>
        public const string RelatedInfoNode = "relatedinfo";

        /// <summary>
        /// Xml node to identify the conref-level logs related to the error
        /// </summary>
        public const string RelatedInfoConRefNode = "conref";

        /// <summary>
        /// Xml node to identify the hyperlink-level logs related to the error
        /// </summary>
        public const string RelatedInfoHyperLinkNode = "hyperlink";

        /// <summary>
        /// Xml node to identify the link-level logs related to the error
        /// </summary>
        public const string RelatedInfoLinkNode = "link";

        /// <summary>
        /// Xml node to identify the variable information related to the error
        /// </summary>
        public const string RelatedInfoVariableNode = "varid";

        /// <summary>
        /// Xml node to identify the parsing error logs related to the error. This type of log contains many additional nodes.
        /// </summary>
        public const string RelatedInfoParseErrorNode = "parseerror";
        /// <summary>
        /// Xml node to identify the reason under the parseerror node
        /// </summary>
        public const string RelatedInfoParseErrorReasonNode = "reason";
        /// <summary>
        /// Xml node to identify the err line under the parseerror node
        /// </summary>
        public const string RelatedInfoParseErrorLineNode = "line";
        /// <summary>
        /// Xml node to identify the err line pos under the parseerror node
        /// </summary>
        public const string RelatedInfoParseErrorLinePosNode = "linepos";
        /// <summary>
        /// Xml node to identify the error code under the parseerror node
        /// </summary>
        public const string RelatedInfoParseErrorErrorCodeNode = "errorcode";
        /// <summary>
        /// Xml node to identify the source text under the parseerror node
        /// </summary>
        public const string RelatedInfoParseErrorSourceTextNode = "srctext";

        #endregion

        #region DataObject Constants
        /// <summary>
        /// Xml node to identify the ishdataobjects node
        /// </summary>
        public const string IshDataObjectsNode = "ishdataobjects";
        /// <summary>
        /// Xml node to identify the ishdataobject node
        /// </summary>
        public const string IshDataObjectNode = "ishdataobject";
        /// <summary>
        /// Xml element attribute to identify the ED value 
        /// </summary>
        public const string EdAttribute = "ed";
        /// <summary>
        /// Xml element attribute to identify the EDT value 
        /// </summary>
        public const string EdtAttribute = "edt";
        /// <summary>
        /// Xml element attribute to identify the ISHDataRef value
        /// </summary>
        public const string IshDataReferenceAttribute = "ishdataref";
        /// <summary>
        /// Xml element attribute to identify the encoding value
        /// </summary>
        public const string EncodingAttribute = "encoding";
        /// <summary>
        /// Xml element attribute to identify the size
        /// </summary>
        public const string SizeAttribute = "size";
        /// <summary>
        /// Xml element attribute to identify the mimetype
        /// </summary>
        public const string MimetypeAttribute = "mimetype";
        /// <summary>
        /// Xml element attribute to identify the fileextension
        /// </summary>
        public const string FileExtensionAttribute = "fileextension";
        #endregion

        #region Folder Constants
        /// <summary>
        /// Xml node to identify the ISHFolders element
        /// </summary>
        public const string IshFoldersNode = "ishfolders";

        /// <summary>
        /// Xml node to identify the ishfolder element
        /// </summary>
        public const string IshFolderNode = "ishfolder";

        /// <summary>
        /// Xml element attribute to identify the ishfolderref value
        /// </summary>
        public const string IshFolderReferenceAttribute = "ishfolderref";

        /// <summary>
        /// Xml node to identify the ishfolderquery element
        /// </summary>
        public const string IshFolderQueryNode = "ishfolderquery";

        /// <summary>
        /// XPath expression to find an object type in the ISHFolderQuery XML
        /// </summary>
        public const string IshObjectTypeXPath = "ishfolderquery/ishobjecttypes/ishobjecttype";

        /// <summary>
        /// Xml node to identify the ishfoldertype element
        /// </summary>
        public const string IshFolderType = "ishfoldertype";

        /// <summary>
        /// Xml node to identify the ishfolderpath element
        /// </summary>
        public const string IshFolderPathNode = "ishfolderpath";
        /// <summary>
        /// Xml node to identify the basefolder element
        /// </summary>
        public const string BaseFolder = "basefolder";

        /// <summary>
        /// Xml node to identify the ishfolderpathsegment element
        /// </summary>
        public const string IshFolderPathSegmentNode = "ishfolderpathsegment";

        /// <summary>
        /// Xml node to identify the depth element
        /// </summary>
        public const string FolderDepth = "depth";

        #endregion

        #region Event Constants
        /// <summary>
        /// Xml node to identify the ishevents element
        /// </summary>
        public const string IshEventsNode = "ishevents";

        /// <summary>
        /// Xml node to identify the ishevent element
        /// </summary>
        public const string IshEventNode = "ishevent";

        /// <summary>
        /// Xml element attribute to identify ishprogressref
        /// </summary>
        public const string IshEventReferenceAttribute = "ishprogressref";

        /// <summary>
        /// Xml element attribute to identify ishdetailref
        /// </summary>
        public const string IshEventDetailReferenceAttribute = "ishdetailref";        
        #endregion

        #region IshObject Constants
        /// <summary>
        /// Xml node to identify the ISHObjects element
        /// </summary>
        public const string IshObjectsNode = "ishobjects";

        /// <summary>
        /// Xml node to identify the ishobject element
        /// </summary>
        public const string IshObjectNode = "ishobject";

        /// <summary>
        /// Xml element attribute to identify the ishtype value
        /// </summary>
        public const string IshTypeAttribute = "ishtype";

        /// <summary>
        /// Xml node to identify the ISHFields element
        /// </summary>
        public const string IshFieldsNode = "ishfields";
        /// <summary>
        /// Xml node to identify the ishfield element
        /// </summary>
        public const string IshFieldNode = "ishfield";
        /// <summary>
        /// Xml node to identify the ishdata element
        /// </summary>
        public const string IshDataNode = "ishdata";
        /// <summary>
        /// Xml element attribute to identify the name value
        /// </summary>
        public const string NameAttribute = "name";
        /// <summary>
        /// Xml element attribute to identify the level value
        /// </summary>
        public const string LevelAttribute = "level";
        /// <summary>
        /// Xml element attribute to identify the ishedtref value
        /// </summary>
        public const string IshEDTReferenceAttribute = "ishedtref";
        /// <summary>
        /// Xml element attribute to identify the ishoutputformatref value
        /// </summary>
        public const string IshOutputFormatReferenceAttribute = "ishoutputformatref";
        /// <summary>
        /// Xml element attribute to identify the ishuserref value
        /// </summary>
        public const string IshUserReferenceAttribute = "ishuserref";
        /// <summary>
        /// Xml element attribute to identify the ishusergroupref value
        /// </summary>
        public const string IshUserGroupReferenceAttribute = "ishusergroupref";
        /// <summary>
        /// Xml element attribute to identify the ishuserroleref value
        /// </summary>
        public const string IshUserRoleReferenceAttribute = "ishuserroleref";
        /// <summary>
        /// Xml element attribute to identify the ishbaselineref value
        /// </summary>
        public const string IshBaselineReferenceAttribute = "ishbaselineref";
        /// <summary>
        /// Xml element attribute to identify the ishlogicalref value
        /// </summary>
        public const string IshLogicalReferenceAttribute = "ishlogicalref";
        /// <summary>
        /// Xml element attribute to identify the ishversionref value
        /// </summary>
        public const string IshVersionReferenceAttribute = "ishversionref";
        /// <summary>
        /// Xml element attribute to identify the ishlngref value
        /// </summary>
        public const string IshLanguageReferenceAttribute = "ishlngref";
        /// <summary>
        /// Xml element attribute to identify the ishannotationref value
        /// </summary>
        public const string IshAnnotationReferenceAttribute = "ishannotationref";
        /// <summary>
        /// Xml element attribute to identify the ishreplyref value
        /// </summary>
        public const string IshAnnotationReplyReferenceAttribute = "ishreplyref";
        /// <summary>
        /// Xml element attribute to identify the ishrevisionid value
        /// </summary>
        public const string RevisionIdAttribute = "revisionid";

        /// <summary>
        /// Xml element attribute to identify the ishvaluetype value
        /// </summary>
        public const string IshValueTypeAttribute = "ishvaluetype";
        /// <summary>
        /// Xml element attribute to identify the ishoperator value
        /// </summary>
        public const string IshOperatorAttribute = "ishoperator";

        /// <summary>
        /// Xml element attribute to identify the ishtranslationjobref value
        /// </summary>
        public const string IshTranslationJobReferenceAttribute = "ishtranslationjobref";
        #endregion

        #region IshChange constants
        /// <summary>
        /// Xml element change container
        /// </summary>
        public const string IshChangesNode = "ishchanges";
        /// <summary>
        /// Xml element change container
        /// </summary>
        public const string IshChangeNode = "ishchange";
        /// <summary>
        /// Xml element change container
        /// </summary>
        public const string IshFieldChangeNode = "ishfieldchange";
        /// <summary>
        /// Xml attribute change time moment
        /// </summary>
        public const string IshChangeTimestampAttribute = "on";
        /// <summary>
        /// Xml attribute change dbxlogentry.autoid as sequence
        /// </summary>
        public const string IshChangeSequenceAttribute = "sequence";

        /// <summary>
        /// Xml attribute change user
        /// </summary>
        public const string IshChangeUserAttribute= "by";
        #endregion IshChange constants


        #region IshPreference constants

        /// <summary>
        /// Xml container node to identify the ISHPreferenceSets element
        /// </summary>
        public const string IshPreferenceSetsNode = "ishpreferencesets";

        /// <summary>
        /// Xml node to identify the ishpreferenceset element
        /// </summary>
        public const string IshPreferenceSetNode = "ishpreferenceset";

        /// <summary>
        /// Xml element attribute to identify the name value
        /// </summary>
        public const string IshPreferenceSetNameAttribute = "name";

        /// <summary>
        /// Xml container node to identify the items element
        /// </summary>
        public const string IshPreferenceItemsNode = "items";

        /// <summary>
        /// Xml node to identify the item element
        /// </summary>
        public const string IshPreferenceItemNode = "item";

        /// <summary>
        /// Xml element attribute to identify the name value
        /// </summary>
        public const string IshPreferenceItemNameAttribute = "name";
        #endregion IshPreference constants

        #region IshPublish constants
        /// <summary>
        /// Xml element attribute to identify the ishassigneeref value
        /// </summary>
        public const string IshAssigneeReferenceAttribute = "ishassigneeref";
        
        /// <summary>
        /// Xml publish log objects container node
        /// </summary>
        public const string IshPublishLogObjectsNode = "ishpublishlogobjects";

        /// <summary>
        /// Xml publish log object node
        /// </summary>
        public const string IshPublishLogObjectNode = "ishpublishlogobject";

        /// <summary>
        /// Xml element attribute to identify the ishpublishlogref value
        /// </summary>
        public const string IshPublishLogRefAttribute = "ishpublishlogref";
        
        /// <summary>
        /// Xml element attribute to identify the ishpublishreportref value
        /// </summary>
        public const string IshPublishReportReferenceAttribute = "ishpublishreportref";

        /// <summary>
        /// Xml publish report data objects container node
        /// </summary>
        public const string IshPublishReportDataObjectsNode = "ishpublishreportdataobjects";

        /// <summary>
        /// Xml publish report data object node
        /// </summary>
        public const string IshPublishReportDataObjectNode = "ishpublishreportdataobject";
        #endregion

        #region Baseline Constants
        /// <summary>
        /// Xml node to identify the Baseline element
        /// </summary>
        public const string BaselineNode = "baseline";

        /// <summary>
        /// Xml element attribute to identify the ref value
        /// </summary>
        public const string BaselineReferenceAttribute = "ref";

        /// <summary>
        /// Xml node to identify the Objects element
        /// </summary>
        public const string BaselineEntriesNode = "objects";

        /// <summary>
        /// Xml node to identify the Object element
        /// </summary>
        public const string BaselineEntryNode = "object";

        /// <summary>
        /// Shares the value "ref" with the baseline reference attributes, and each applies only
        /// inside its own element.
        /// </summary>
        public const string BaselineEntryReferenceAttribute = "ref";
        public const string BaselineEntryVersionNumberAttribute = "versionnumber";
        public const string BaselineEntryAuthorAttribute = "author";
        public const string BaselineEntrySourceAttribute = "source";
        public const string BaselineEntryTypeAttribute = "type";
        public const string BaselineEntryCreatedAttribute = "created";
        public const string BaselineEntryModifiedAttribute = "modified";

        public const string BaselineEntryVersionReferenceAttribute = "versionref";

        /// <summary>
        /// Xml node to identify the Reportitems element
        /// </summary>
        public const string BaselineReportItemsNode = "reportitems";

        /// <summary>
        /// Xml node to identify the Reportitem element
        /// </summary>
        public const string BaselineReportItemNode = "reportitem";

        /// <summary>
        /// Xml node to identify the Links element
        /// </summary>
        public const string BaselineReportItemLinksNode = "links";

        /// <summary>
        /// Xml node to identify the ImageLinks element
        /// </summary>
        public const string BaselineReportItemImageLinksNode = "imagelinks";

        /// <summary>
        /// Xml node to identify the ReusableObjects element
        /// </summary>
        public const string BaselineReportItemReusableObjectsNode = "reusableobjects";

        /// <summary>
        /// Xml node to identify the Object element
        /// </summary>
        public const string BaselineObjectReferenceNode = "object";

        /// <summary>
        /// Xml node to identify the Ref element
        /// </summary>
        public const string BaselineObjectReferenceAttribute = "ref";

        /// <summary>
        /// Xml node to identify the Lngref element
        /// </summary>
        public const string BaselineReportItemLanguageReferenceAttribute = "lngref";

        /// <summary>
        /// Xml node to identify the ReportResult element
        /// </summary>
        public const string BaselineReportItemReportResultAttribute = "reportresult";

        /// <summary>
        /// Xml node to identify the ReportLanguage element
        /// </summary>
        public const string BaselineReportItemReportLanguageAttribute = "reportlanguage";

        /// <summary>
        /// Xml node to identify the ReportResolution element
        /// </summary>
        public const string BaselineReportItemReportResolutionAttribute = "reportresolution";

        /// <summary>
        /// Xml node to identify the Language element
        /// </summary>
        public const string BaselineReportItemLanguageAttribute = "language";

        /// <summary>
        /// Xml node to identify the ReportStatus element
        /// </summary>
        public const string BaselineReportItemReportStatusAttribute = "reportstatus";

        /// <summary>
        /// Xml node to identify the Modifications element
        /// </summary>
        public const string BaselineModificationsNode = "modifications";

        /// <summary>
        /// Xml node to identify the Action element
        /// </summary>
        public const string BaselineEntryActionAttribute = "action";

        /// <summary>
        /// Xml node to identify the none action element
        /// </summary>
        public const string BaselineEntryActionNone = "none";

        /// <summary>
        /// Xml node to identify the new action element
        /// </summary>
        public const string BaselineEntryActionNew = "new";

        /// <summary>
        /// Xml node to identify the update action element
        /// </summary>
        public const string BaselineEntryActionUpdate = "update";

        /// <summary>
        /// Xml node to identify the delete action element
        /// </summary>
        public const string BaselineEntryActionDelete = "delete";

        /// <summary>
        /// XPath expression to find the baseline entries
        /// </summary>
        public const string BaselineEntriesXPath = "baseline/objects/object";

        /// <summary>
        /// XPath expression to find the baseline modification entries
        /// </summary>
        public const string BaselineModificationsEntriesXPath = "modifications/object";

        /// <summary>
        /// Xml node to identify the report status not in use element
        /// </summary>
        public const string BaselineReportResultNotInUse = "NotInUse";

        /// <summary>
        /// Xml node to identify the report status in use element
        /// </summary>
        public const string BaselineReportResultInUse = "InUse";

        /// <summary>
        /// Xml node to identify the report status object missing in baseline element
        /// </summary>        
        public const string BaselineReportResultObjectMissingInBaseline = "ObjectMissingInBaseline";

        /// <summary>
        /// Xml node to identify the report status no valid version found element
        /// </summary>        
        public const string BaselineReportResultNoValidVersionFound = "NoValidVersionFound";

        /// <summary>
        /// Xml node to identify the report status object missing element
        /// </summary>        
        public const string BaselineReportResultObjectMissing = "ObjectMissing";

        /// <summary>
        /// Xml node to identify the report status version missing element
        /// </summary>        
        public const string BaselineReportResultVersionMissing = "VersionMissing";

        /// <summary>
        /// Xml node to identify the report status language version missing element
        /// </summary>        
        public const string BaselineReportResultLanguageVersionMissing = "LanguageVersionMissing";

        /// <summary>
        /// Xml node to identify the report status OK element
        /// </summary>        
        public const string BaselineReportResultOK = "OK";

        /// <summary>
        /// Xml node to identify the report status not released element
        /// </summary>
        public const string BaselineReportResultNotReleased = "NotReleased";

        /// <summary>
        /// Xml node to identify the baseline freeze report
        /// </summary>
        public const string BaselineFreezeReportNode = "baselinefreezereport";

        /// <summary>
        /// Xml node to identify the publication freeze report
        /// </summary>
        public const string PublicationFreezeReportNode = "publicationfreezereport";
        #endregion

        #region Search Constants
        /// <summary>
        /// Xml root element to identify the search query
        /// </summary>
        public const string SearchQueryRootNode = "ishquery";

        /// <summary>
        /// Xml node to identify the And element
        /// </summary>
        public const string SearchQueryAndNode = "and";

        /// <summary>
        /// Xml node to identify the Or element
        /// </summary>
        public const string SearchQueryOrNode = "or";

        /// <summary>
        /// Xml node to identify the Sort element
        /// </summary>
        public const string SearchQuerySortNode = "ishsort";

        /// <summary>
        /// Xml node to identify the Sortfield element
        /// </summary>
        public const string SearchQuerySortFieldNode = "ishsortfield";

        /// <summary>
        /// Attribute holding the sort order, read as asc or desc.
        /// </summary>
        public const string SearchQueryIshOrderAttribute = "ishorder";

        /// <summary>
        /// Xml node to identify the ishobjectfilters element
        /// </summary>
        public const string SearchQueryIshObjectFiltersNode = "ishobjectfilters";

        /// <summary>
        /// Xml node to identify the ishversionfilter element
        /// </summary>
        public const string SearchQueryIshVersionFilterNode = "ishversionfilter";

        /// <summary>
        /// Xml node to identify the ishlanguagefilter element
        /// </summary>
        public const string SearchQueryIshLanguageFilterNode = "ishlanguagefilter";

        /// <summary>
        /// Xml node to identify the ishtypefilter element
        /// </summary>
        public const string SearchQueryIshTypeFilterNode = "ishtypefilter";
        #endregion

        #region Search Results
        /// <summary>
        /// Xml root element to identify the search results
        /// </summary>
        public const string SearchResultRootNode = "ishsearchresults";

        /// <summary>
        /// Xml attribute to identify the search result sequence
        /// </summary>
        public const string SearchResultSequenceAttribute = "ishsequence";
        #endregion

        #region Settings Constants

        /// <summary>
        /// Xml element container to identify the ISHSettings element
        /// </summary>
        public const string IshSettingsNode = "ishsettings";

        /// <summary>
        /// Xml element to identify the ishapplicationsettings element
        /// </summary>
        public const string IshApplicationSettingsNode = "ishapplicationsettings";

        /// <summary>
        /// Xml element attribute to identify the application value
        /// </summary>
        public const string IshApplicationSettingsApplicationAttribute = "application";
        #endregion

        #region Server Configuration Constants
        /// <summary>
        /// Xml element to identify the serverconfiguration element
        /// </summary>
        public const string ServerConfigurationNode = "serverconfiguration";
        /// <summary>
        /// Xml element attribute to identify the servername value
        /// </summary>
        public const string ServerConfigurationServerNameAttribute = "servername";
        /// <summary>
        /// Xml element attribute to identify the serverrole value
        /// </summary>
        public const string ServerConfigurationServerRoleAttribute = "serverrole";
        /// <summary>
        /// Xml element attribute to identify the user value
        /// </summary>
        public const string ServerConfigurationUserAttribute = "user";
        /// <summary>
        /// Xml element to identify the cultureinfo element
        /// </summary>
        public const string CultureInfoNode = "cultureinfo";
        /// <summary>
        /// Xml element attribute to identify the name value
        /// </summary>
        public const string CultureInfoNameAttribute = "name";
        /// <summary>
        /// Xml element attribute to identify the displayname value
        /// </summary>
        public const string CultureInfoDisplayNameAttribute = "displayname";
        /// <summary>
        /// Xml element to identify the datetimeinfo element
        /// </summary>
        public const string DateTimeInfoNode = "datetimeinfo";
        /// <summary>
        /// Xml element to identify the localdatetime element
        /// </summary>
        public const string LocalDateTimeNode = "localdatetime";
        /// <summary>
        /// Xml element to identify the timezoneid element
        /// </summary>
        public const string LocalDateTimeTimeZoneId = "timezoneid";
        /// <summary>
        /// Xml element attribute to identify the timezoneutcoffset value
        /// </summary>
        public const string LocalDateTimeTimeZoneUTCOffsetAttribute = "timezoneutcoffset";
        /// <summary>
        /// Xml element attribute to identify the timezoneisdaylightsavingtime value
        /// </summary>
        public const string LocalDateTimeTimeZoneIsDaylightSavingTimeAttribute = "timezoneisdaylightsavingtime";
        /// <summary>
        /// Xml element to identify the numberinfo element
        /// </summary>
        public const string NumberInfoNode = "numberinfo";
        /// <summary>
        /// Xml element attribute to identify the numberdecimaldigits value
        /// </summary>
        public const string NumberInfoNumberDecimalDigitsAttribute = "numberdecimaldigits";
        /// <summary>
        /// Xml element attribute to identify the numberdecimalseparator value
        /// </summary>
        public const string NumberInfoNumberDecimalSeparatorAttribute = "numberdecimalseparator";
        /// <summary>
        /// Xml element attribute to identify the numbergroupseparator value
        /// </summary>
        public const string NumberInfoNumberGroupSeparatorAttribute = "numbergroupseparator";
        /// <summary>
        /// Xml element attribute to identify the numbergroupsizes value
        /// </summary>
        public const string NumberInfoNumberGroupSizesAttribute = "numbergroupsizes";
        /// <summary>
        /// Xml element attribute to identify the negativesign value
        /// </summary>
        public const string NumberInfoNegativeSignAttribute = "negativesign";
        /// <summary>
        /// Xml element attribute to identify the positivesign value
        /// </summary>
        public const string NumberInfoPositiveSignAttribute = "positivesign";
        /// <summary>
        /// Xml element to identify the timestamps element
        /// </summary>
        public const string TimestampsNode = "timestamps";
        /// <summary>
        /// Xml element to identify the appserver element
        /// </summary>
        public const string AppServerNode = "appserver";
        /// <summary>
        /// Xml element attribute to identify the start value
        /// </summary>
        public const string AppServerStartAttribute = "start";
        /// <summary>
        /// Xml element attribute to identify the end value
        /// </summary>
        public const string AppServerEndAttribute = "end";
        /// <summary>
        /// Xml element to identify the dbserver element
        /// </summary>
        public const string DbServerNode = "dbserver";
        /// <summary>
        /// Xml element attribute to identify the start value
        /// </summary>
        public const string DbServerStartAttribute = "start";
        /// <summary>
        /// Xml element attribute to identify the end value
        /// </summary>
        public const string DbServerEndAttribute = "end";

        #endregion

        #region FieldSetup Constants

        /// <summary>
        /// Xml node to identify the ishfieldsetup element
        /// </summary>
        public const string IshFieldSetupNode = "ishfieldsetup";

        /// <summary>
        /// Xml node to identify the ishtypedefinition element
        /// </summary>
        public const string IshTypeDefinitionNode = "ishtypedefinition";

        /// <summary>
        /// Xml element to identify the ishfielddefinition element
        /// </summary>
        public const string IshFieldDefinitionNode = "ishfielddefinition";

        /// <summary>
        /// Xml element attribute to identify the name value.
        /// </summary>
        public const string IshTypeDefinitionNameAttribute = NameAttribute;

        /// <summary>
        /// Xml element attribute to identify the name value.
        /// </summary>
        public const string IshFieldDefinitionNameAttribute = NameAttribute;

        /// <summary>
        /// Xml element attribute to identify the level value.
        /// </summary>
        public const string IshFieldDefinitionLevelAttribute = LevelAttribute;

        /// <summary>
        /// Xml element attribute to identify the type value.
        /// </summary>
        public const string IshFieldDefinitionTypeAttribute = "type";

        /// <summary>
        /// Xml element attribute to identify the ismandatory value.
        /// </summary>
        public const string IshFieldDefinitionIsMandatoryAttribute = "ismandatory";

        /// <summary>
        /// Xml element attribute to identify the ismultivalue value.
        /// </summary>
        public const string IshFieldDefinitionIsMultiValueAttribute = "ismultivalue";

        /// <summary>
        /// Xml element attribute to identify the allowonread value.
        /// </summary>
        public const string IshFieldDefinitionAllowOnReadAttribute = "allowonread";

        /// <summary>
        /// Xml element attribute to identify the allowoncreate value.
        /// </summary>
        public const string IshFieldDefinitionAllowOnCreateAttribute = "allowoncreate";

        /// <summary>
        /// Xml element attribute to identify the allowonupdate value.
        /// </summary>
        public const string IshFieldDefinitionAllowOnUpdateAttribute = "allowonupdate";

        /// <summary>
        /// Xml element attribute to identify the allowonsearch value.
        /// </summary>
        public const string IshFieldDefinitionAllowOnSearchAttribute = "allowonsearch";

        /// <summary>
        /// Xml element attribute to identify the allowonsmarttagging value.
        /// </summary>
        public const string IshFieldDefinitionAllowOnSmartTaggingAttribute = "allowonsmarttagging";

        /// <summary>
        /// Xml element to identify the metadatabinding element
        /// </summary>
        public const string IshFieldDefinitionMetadataBindingNode = "ishmetadatabinding";

        /// <summary>
        /// Xml element attribute to identify the sourceref value.
        /// </summary>
        public const string IshFieldDefinitionMetadataBindingNodeSourceRefAttribute = "sourceref";

        /// <summary>
        /// Xml element attribute to identify the issystem value.
        /// </summary>
        public const string IshFieldDefinitionIsSystemAttribute = "issystem";

        /// <summary>
        /// Xml element attribute to identify the isbasic value.
        /// </summary>
        public const string IshFieldDefinitionIsBasicAttribute = "isbasic";

        /// <summary>
        /// Xml element attribute to identify the isdescriptive value.
        /// </summary>
        public const string IshFieldDefinitionIsDescriptiveAttribute = "isdescriptive";

        /// <summary>
        /// Xml element to identify the label element
        /// </summary>
        public const string IshFieldDefinitionLabelNode = "label";

        /// <summary>
        /// Xml element to identify the description element
        /// </summary>
        public const string IshFieldDefinitionDescriptionNode = "description";

        /// <summary>
        /// Xml element to identify the ishreference element
        /// </summary>
        public const string IshFieldDefinitionIshReferenceNode = "ishreference";

        /// <summary>
        /// Xml element to identify the ishlov element
        /// </summary>
        public const string IshFieldDefinitionIshLovNode = "ishlov";

        /// <summary>
        /// Xml element to identify the ishtyperef element
        /// </summary>
        public const string IshFieldDefinitionIshTypeNode = "ishtype";

        /// <summary>
        /// Xml element to identify the ishref attribute
        /// </summary>
        public const string IshFieldDefinitionIshLovRefAttribute = "ishref";

        /// <summary>
        /// Xml element to identify the ishref attribute
        /// </summary>
        public const string IshFieldDefinitionIshTypeRefAttribute = "ishref";

        #endregion

        #region Translation Statuses

        /// <summary>
        /// Xml element to identify the translation statuses element
        /// </summary>
        public const string IshTranslationStatusesNode = "translationstatuses";

        /// <summary>
        /// Xml element to identify the status element
        /// </summary>
        public const string IshTranslationStatusNode = "status";

        /// <summary>
        /// Xml element to identify the type element
        /// </summary>
        public const string IshTranslationStatusTypeNode = "type";

        /// <summary>
        /// Xml element attribute to identify the ishref attribute
        /// </summary>
        public const string IshTranslationStatusRefAttribute = IshReferenceAttribute;

        #endregion

        #region LOV Constants

        /// <summary>
        /// Xml container node to identify the lov's list
        /// </summary>
        public const string IshLovsNode = "ishlovs";

        /// <summary>
        /// Xml node to identify the lov element
        /// </summary>
        public const string IshLovNode = "ishlov";

        /// <summary>
        /// Xml container node to identify the lov value's list
        /// </summary>
        public const string IshLovValuesNode = "ishlovvalues";

        /// <summary>
        /// Xml node to identify the lov value element
        /// </summary>
        public const string IshLovValueNode = "ishlovvalue";

        /// <summary>
        /// Xml attribute to identify the lov reference
        /// </summary>
        public const string IshLovReferenceAttribute = "ishlovref";

        /// <summary>
        /// Xml attribute to identify the lov value reference
        /// </summary>
        public const string IshLovValueReferenceAttribute = "ishlovvalueref";

        /// <summary>
        /// Xml element to identify the label
        /// </summary>
        public const string LabelNode = "label";

        /// <summary>
        /// Xml element to identify the description
        /// </summary>
        public const string DescriptionNode = "description";

        /// <summary>
        /// Xml element to identify the active flag
        /// </summary>
        public const string ActiveNode = "active";

        #endregion

        #region Translation Job Constants

        /// <summary>
        /// Xml translation job reference attribute
        /// </summary>
        public const string TranslationJobReferenceAttribute = "ref";

        /// <summary>
        /// Xml translation job containers container node
        /// </summary>
        public const string TranslationJobContainersNode = "translationjobcontainers";

        /// <summary>
        /// Xml translation job container node
        /// </summary>
        public const string TranslationJobContainerNode = "translationjobcontainer";

        /// <summary>
        /// Xml translation job container container id attribute
        /// </summary>
        public const string TranslationJobContainerContainerIdAttribute = "ishcontainerref";

        /// <summary>
        /// Xml translation job container container type attribute
        /// </summary>
        public const string TranslationJobContainerContainerTypeAttribute = "containertype";

        /// <summary>
        /// Xml translation job container reference attribute
        /// </summary>
        public const string TranslationJobContainerReferenceAttribute = "ref";

        /// <summary>
        /// Xml translation job container version number
        /// </summary>
        public const string TranslationJobContainerVersionNumberAttribute = "versionnumber";

        /// <summary>
        /// Xml translation job workflows container node
        /// </summary>
        public const string TranslationJobWorkflowsNode = "translationjobworkflows";

        /// <summary>
        /// Xml translation job workflow node
        /// </summary>
        public const string TranslationJobWorkflowNode = "translationjobworkflow";

        /// <summary>
        /// Xml translation job workflow id attribute
        /// </summary>
        public const string TranslationJobWorkflowWorkflowIdAttribute = "ishworkflowref";

        /// <summary>
        /// Xml translation job workflow language attribute
        /// </summary>
        public const string TranslationJobWorkflowLanguageAttribute = "language";

        /// <summary>
        /// Xml translation job items container node
        /// </summary>
        public const string TranslationJobItemsNode = "translationjobitems";

        /// <summary>
        /// Xml translation job item node
        /// </summary>
        public const string TranslationJobItemNode = "translationjobitem";

        /// <summary>
        /// Xml translation job item item id attribute
        /// </summary>
        public const string TranslationJobItemItemIdAttribute = "ishitemref";

        /// <summary>
        /// Xml translation job item property
        /// </summary>
        public const string TranslationJobItemLogicalIdElementName = "LOGICALID";

        /// <summary>
        /// Xml translation job item property
        /// </summary>
        public const string TranslationJobItemVersionNumberElementName = "VERSIONNUMBER";

        /// <summary>
        /// Xml translation job item property
        /// </summary>
        public const string TranslationJobItemTargetLanguageElementName = "TARGETLNG";

        /// <summary>
        /// Xml translation job item property
        /// </summary>
        public const string TranslationJobItemResolutionElementName = "RESOLUTION";

        /// <summary>
        /// Xml translation job item property
        /// </summary>
        public const string TranslationJobItemIshTypeElementName = "ISHTYPE";

        /// <summary>
        /// Xml translation job item property
        /// </summary>
        public const string TranslationJobItemEdtElementName = "EDT";

        /// <summary>
        /// Xml translation job item property
        /// </summary>
        public const string TranslationJobItemExternalJobIdElementName = "EXTERNALJOBID";

        /// <summary>
        /// Xml translation job item property
        /// </summary>
        public const string TranslationJobItemExternalRefElementName = "EXTERNALREF";

        /// <summary>
        /// Xml translation job item property
        /// </summary>
        public const string TranslationJobItemStatusElementName = "STATUS";

        /// <summary>
        /// Xml translation job item property
        /// </summary>
        public const string TranslationJobItemAttemptsElementName = "ATTEMPTS";

        /// <summary>
        /// Xml translation job item property
        /// </summary>
        public const string TranslationJobItemErrorElementName = "ERROR";

        /// <summary>
        /// Xml translation job item property
        /// </summary>
        public const string TranslationJobItemExternalStatusElementName = "EXTERNALSTATUS";

        /// <summary>
        /// Xml external translation jobs container node
        /// </summary>
        public const string ExternalTranslationJobsNode = "externaltranslationjobs";

        /// <summary>
        /// Xml external translation job node
        /// </summary>
        public const string ExternalTranslationJobNode = "externaltranslationjob";

        /// <summary>
        /// Xml external translation job id
        /// </summary>
        public const string ExternalTranslationJobExternalJobIdAttribute = "ishexternaljobref";

        /// <summary>
        /// Xml external translation job reference
        /// </summary>
        public const string ExternalTranslationJobExternalJobRefAttribute = "externaljobref";

        /// <summary>
        /// Xml translation job templates container node
        /// </summary>
        public const string TranslationJobTemplatesNode = "translationjobtemplates";

        /// <summary>
        /// Xml translation job template node
        /// </summary>
        public const string TranslationJobTemplateNode = "translationjobtemplate";

        /// <summary>
        /// Xml translation job template data node
        /// </summary>
        public const string TranslationJobTemplateDataNode = "translationjobtemplatedata";

        /// <summary>
        /// Xml translation job template reference
        /// </summary>
        public const string TranslationJobTemplateTemplateRefAttribute = "ishtemplateref";

        /// <summary>
        /// Xml translation job template type
        /// </summary>
        public const string TranslationJobTemplateTypeAttribute = "type";

        /// <summary>
        /// Xml translation job template alias
        /// </summary>
        public const string TranslationJobTemplateAliasAttribute = "alias";

        /// <summary>
        /// XPath expression to find an translation job containers in the container XML
        /// </summary>
        public const string TranslationJobContainersXPath = TranslationJobContainersNode + "/" + TranslationJobContainerNode;

        /// <summary>
        /// XPath expression to find an translation job workflows in the XML
        /// </summary>
        public const string TranslationJobWorkflowXPath = TranslationJobWorkflowsNode + "/" + TranslationJobWorkflowNode;

        /// <summary>
        /// XPath expression to find an translation job items in the XML
        /// </summary>
        public const string TranslationJobItemXPath = TranslationJobItemsNode + "/" + TranslationJobItemNode;

        /// <summary>
        /// XPath expression to find an external translation job in the XML
        /// </summary>
        public const string ExternalTranslationJobXPath = ExternalTranslationJobsNode + "/" + ExternalTranslationJobNode;

        /// <summary>
        /// XPath expression to find an translation job template in the XML
        /// </summary>
        public const string TranslationJobTemplateXPath = TranslationJobTemplatesNode + "/" + TranslationJobTemplateNode;
        #endregion

        #region BackgroundTask

        /// <summary>
        /// Xml container node for BackgroundTask
        /// </summary>
        public const string IshBackgroundTasksNode = "ishbackgroundtasks";

        /// <summary>
        /// Xml node of for the background task
        /// </summary>
        public const string IshBackgroundTaskNode = "ishbackgroundtask";


        /// <summary>
        /// Xml attribute of the background task for the taskid reference
        /// </summary>
        public const string IshBackgroundTaskReferenceAttribute = "ishtaskref";

        /// <summary>
        /// Xml attribute of the background task for historytask id reference
        /// </summary>
        public const string IshBackgroundTaskHistoryReferenceAttribute = "ishhistoryref";

        /// <summary>
        /// Xml container node of the background task DataObjects
        /// </summary>
        public const string IshBackgroundTaskDataObjectsNode = "ishbackgroundtaskdataobjects";

        /// <summary>
        /// Xml container node of the background task DataObject
        /// </summary>
        public const string IshBackgroundTaskDataObjectNode = "ishbackgroundtaskdataobject";

        #endregion

        #region Tag Validation

        /// <summary>
        /// Xml container node for FieldTags
        /// </summary>
        public const string IshFieldTagsNode = "ishfieldtags";

        /// <summary>
        /// Xml container node of the FieldTag
        /// </summary>
        public const string IshFieldTagNode = "ishfieldtag";

        /// <summary>
        /// Attribute of the IshField Document Element to identify the ishfieldname value
        /// </summary>
        public const string IshFieldNameAttribute = "ishfieldname";

        /// <summary>
        /// Attribute of the IshField Document Element to identify the ishfieldlevel value
        /// </summary>
        public const string IshFieldLevelAttribute = "ishfieldlevel";

        /// <summary>
        /// Xml container node for TagValidation
        /// </summary>
        public const string IshTagValidationNode = "tagvalidation";

        /// <summary>
        /// Xml container node for Tags
        /// </summary>
        public const string TagsNode = "tags";

        /// <summary>
        /// Xml container node for Tag
        /// </summary>
        public const string TagNode = "tag";

        /// <summary>
        /// Attribute of the Tag Document Element to identify the id value
        /// </summary>
        public const string TagIdAttribute = "id";

        /// <summary>
        /// Xml container node for Tag Label
        /// </summary>
        public const string TagLabelNode = "label";

        /// <summary>
        /// Xml container node for Tag AnnotatedLabel
        /// </summary>
        public const string TagAnnotatedLabelNode = "annotatedlabel";

        /// <summary>
        /// Xml container node for Tag Description
        /// </summary>
        public const string TagDescriptionNode = "description";

        /// <summary>
        /// Xml container node for Tag Selectable
        /// </summary>
        public const string TagSelectableNode = "selectable";

        /// <summary>
        /// Xml container node for Relationships
        /// </summary>
        public const string RelationsNode = "relationships";

        /// <summary>
        /// Xml container node for Relationship
        /// </summary>
        public const string RelationNode = "relationship";

        /// <summary>
        /// Attribute of the Relationship Document Element to identify the fromid value
        /// </summary>
        public const string RelationFromIdAttribute = "fromid";

        /// <summary>
        /// Attribute of the Relationship Document Element to identify the toid value
        /// </summary>
        public const string RelationToIdAttribute = "toid";

        /// <summary>
        /// Xml container node for IshField TagValidations
        /// </summary>
        public const string IshFieldTagValidationsNode = "ishfieldtagvalidations";

        /// <summary>
        /// Xml element for the IshField TagValidation
        /// </summary>
        public const string IshFieldTagValidationNode = "ishfieldtagvalidation";

        /// <summary>
        /// Attribute of the IshField TagValidation Document Element to identify the tagid value
        /// </summary>
        public const string IshFieldErrorTagIdAttribute = "tagid";

        /// <summary>
        /// XPath expression to find a IshField Tags structure in the XML
        /// </summary>
        public const string IshFieldTagsXPath = "ishfieldtags/ishfieldtag";
        #endregion
    }
}
