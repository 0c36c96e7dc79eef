/*
 * Collects database field names as string constants, so requests and conditions can name a field
 * with one exact spelling. Every member is const, so its value is copied into each assembly that
 * uses it at compile time, and changing a value needs those assemblies rebuilt. Some values are
 * shared: FNAME, FUSERGROUP, FSTATUS and FISHPUBLICATIONS each appear under two names.
 * VersionNumber, FishModifiedBy and FishPubSourceLanguages are aliases of other constants. The
 * nested Deprecated class keeps one older name apart from the current set.
 */
using System;

namespace Dalvovia.Utilities.Names
{
    /// <summary>
    /// Field values as you find them inside the Tridion Docs Content Manager database
    /// </summary>
    /// <remarks>Field values as you find them inside the Tridion Docs Content Manager database, this is the ORACLE dialect as present in the ISHMetadataCondition or XmlCondition, underlying value are used for the ILIST and/or other XML files, check ShowMe the field definition column Field Name within the Tridion Docs Content Manager browser client to find the correct oracle name</remarks>
    public static class FieldNames
    {
        public const string AddedBy = "DISHADDEDBY";
        public const string AddedOn = "DISHADDEDON";
        public const string Ancestor = "FANCESTOR";
        public const string Anywhere = "ISHANYWHERE";
        public const string Author = "FAUTHOR";
        public const string Baseline = "FISHBASELINE";
        public const string BaselineActive = "FISHBASELINEACTIVE";
        /// <summary>
        /// BaselineReleased holds FISHLABELRELEASED, while ReferencedFrozenBaselines further down
        /// holds FISHRELEASELABEL; the two words are swapped, so take the value by member name
        /// rather than by memory.
        /// </summary>
        public const string BaselineReleased = "FISHLABELRELEASED";
        /// <summary>
        /// BaselineName is stored under FISHDOCUMENTRELEASE, not FISHBASELINE, and differs from
        /// LovNames.BaselineName (DDOCUMENTRELEASE), which names the list rather than the field.
        /// </summary>
        public const string BaselineName = "FISHDOCUMENTRELEASE";
        public const string BranchNumber = "FISHBRANCHNR";
        public const string Changes = "FCHANGES";
        public const string ChangeTrackerConfiguration = "FISHCHANGETRACKERCONFIG";
        public const string CheckedOut = "CHECKED-OUT";
        /// <summary>
        /// CheckedOutBy is FISHCHECKEDOUTBY, while the hyphenated CHECKED-OUT-BY is kept in
        /// Deprecated.OldCheckedOutBy; CheckedOut above keeps its hyphenated form CHECKED-OUT.
        /// </summary>
        public const string CheckedOutBy = "FISHCHECKEDOUTBY";
        public const string ClientId = "FISHDITADLVRCLIENTID";
        /// <summary>
        /// ClientId, ClientSecret and ServerUri, like Password further down, are names of fields;
        /// the constants hold no credential or address themselves.
        /// </summary>
        public const string ClientSecret = "FISHDITADLVRCLIENTSECRET";
        public const string CollectiveSpaceConfig = "FISHCOLLECTIVESPACESCFG";
        public const string AiAssistantConfig = "FISHAIASSISTANTCONFG";
        public const string DraftSpaceEnabled = "FISHENABLEDRAFTSPACE";
        public const string DocumentHistoryForDraftSpaceEnabled = "FISHENABLEDRAFTSPACEDOCHIST";
        public const string ReviewSpaceEnabled = "FISHENABLEREVIEWSPACE";
        public const string DocumentHistoryForReviewSpaceEnabled = "FISHENABLEREVIEWSPACEDOCHIST";
        public const string DraftCompanionEnabled = "FISHENABLEDRAFTCOMPANION";
        public const string ConditionContext = "FISHPUBCONTEXT";
        public const string Conditions = "FISHCONDITIONS";
        /// <summary>
        /// CreatedOn is the hyphenated CREATED-ON, while ObjectCreatedOn is DISHCREATEDON;
        /// ModifiedOn and ObjectModifiedOn follow the same split.
        /// </summary>
        public const string CreatedOn = "CREATED-ON";
        public const string CurrentProgress = "FISHCURRENTPROGRESS";
        public const string DefaultFileExtension = "EDT-FILE-EXTENSION";
        public const string Description = "FDESCRIPTION";
        public const string EditorTemplateDescription = "FISHEDITTMPLTDESCRIPTION";
        public const string EditorTemplateIconName = "FISHEDITTMPLTICONNAME";
        public const string ElectronicDocument = "ED";
        public const string Email = "FISHEMAIL";
        /// <summary>
        /// ElectronicDocumentType is just EDT, and DefaultFileExtension, FileExtensions and
        /// MimeType all start with the same EDT- prefix instead of an F prefix.
        /// </summary>
        public const string ElectronicDocumentType = "EDT";
        public const string ElectronicDocumentTypeName = "FISHEDTNAME";
        public const string EventDataSize = "EVENTDATASIZE";
        public const string EventDataType = "EVENTDATATYPE";
        /// <summary>
        /// Event ids come in pairs that differ only by a leading D: DDETAILID and DETAILID,
        /// DPROGRESSID and PROGRESSID. A one-letter slip therefore selects the other field without
        /// any error.
        /// </summary>
        public const string EventObjectDetailId = "DDETAILID";
        public const string EventProgressDetailId = "DETAILID";
        public const string EventObjectProgressId = "DPROGRESSID";
        public const string EventProgressId = "PROGRESSID";
        public const string Favorites = "FISHFAVORITES";
        public const string FileExtensions = "EDT-CANDIDATE";
        public const string FolderContentType = "FDOCUMENTTYPE";
        /// <summary>
        /// FNAME is also TranslationJobName, so a switch with case labels for both constants fails
        /// to compile as duplicate cases, and a value read back cannot tell which of the two was
        /// meant.
        /// </summary>
        public const string FolderName = "FNAME";
        public const string FolderPath = "DISHFOLDERPATH";
        public const string FragmentLinks = "FISHFRAGMENTLINKS";
        public const string Hyperlinks = "FISHHYPERLINKS";
        public const string Id = "ISHREF";
        /// <summary>
        /// Id holds ISHREF, while LogicalId holds FMAPID. The lowercase ishref attribute name is in
        /// XmlRalreRaNames, and XML attribute names are case sensitive.
        /// </summary>
        public const string ImageLinks = "FISHIMAGELINKS";
        public const string InheritedLanguages = "FINHERITEDLANGUAGES";
        public const string IsLatestVersion = "DISHISLATESTVERSION";
        public const string Document = "DISHDOCUMENT";
        public const string ExternalId = "FISHEXTERNALID";
        public const string IsUsed = "DISHISUSED";
        /// <summary>
        /// LanguageCardId, LogicalCardId and VersionCardId have lowercase counterparts under the
        /// same member names in XmlRalreRaNames: ishlngref, ishlogicalref and ishversionref.
        /// </summary>
        public const string LanguageCardId = "ISHLNGREF";
        public const string LastModifiedBy = "FISHLASTMODIFIEDBY";
        public const string LastModifiedOn = "FISHLASTMODIFIEDON";
        public const string LatestVersion = "DISHLATESTVERSION";
        public const string LibraryType = "FLIBRARYTYPE";
        public const string Links = "FISHLINKS";
        public const string LogicalCardId = "ISHLOGICALREF";
        /// <summary>
        /// XmlRalreRaNames.LogicalId is ishref, the lowercase of Id, not of this FMAPID, so the
        /// same member name picks different fields in the two classes.
        /// </summary>
        public const string LogicalId = "FMAPID";
        public const string Master = "FISHMASTERREF";
        public const string MaximumProgress = "FISHMAXIMUMPROGRESS";
        public const string MimeType = "EDT-MIME-TYPE";
        public const string ModifiedOn = "MODIFIED-ON";
        public const string ModifiedBy = "FISHMODIFIEDBY";
        public const string MetricsConfiguration = "FISHMETRICSCONFIGURATION";
        public const string Name = "NAME";
        public const string ObjectActive = "FISHOBJECTACTIVE";
        public const string ObjectCreatedOn = "DISHCREATEDON";
        /// <summary>
        /// ObjectLanguage is the hyphenated DOC-LANGUAGE, unlike the F- or DISH-prefixed values
        /// around it.
        /// </summary>
        public const string ObjectLanguage = "DOC-LANGUAGE";
        public const string ObjectModifiedOn = "DISHMODIFIEDON";
        public const string ObjectType = "DISHTYPE";
        public const string OutputFormatElectronicDocumentType = "FISHOUTPUTEDT";
        public const string OutputFormatName = "FISHOUTPUTFORMATNAME";
        public const string OutputFormat = "FISHOUTPUTFORMATREF";
        public const string OutputMessage = "DISHOUTPUTMESSAGE";
        /// <summary>
        /// Owner and UserGroups further down both hold FUSERGROUP, so they select the same field.
        /// </summary>
        public const string Owner = "FUSERGROUP";
        public const string Password = "PASSWORD";
        public const string PasswordModifiedOn = "FISHPASSWORDMODIFIEDON";
        public const string PreviewResolution = "FISHPREVIEWRESOLUTION";
        public const string ProgressBar = "DPROGRESSBAR";
        public const string ProjectPublicationTitle = "DISHPUBLICATIONTITLE";
        public const string ProjectPublicationVersion = "DISHPUBLICATIONVERSION";
        /// <summary>
        /// ProjectPublications and FishPublications share FISHPUBLICATIONS.
        /// </summary>
        public const string ProjectPublications = "FISHPUBLICATIONS";
        public const string PropertiesList = "DPROPERTIESLIST";
        /// <summary>
        /// PublicationLastModifiedOn is FISHMODIFIEDON, while LastModifiedOn is FISHLASTMODIFIEDON
        /// and ModifiedOn is MODIFIED-ON; these are three separate fields.
        /// </summary>
        public const string PublicationLastModifiedOn = "FISHMODIFIEDON";
        public const string PublicationOutputLanguageCombination = "FISHPUBLNGCOMBINATION";
        public const string PublicationOutputReviewEndDate = "FISHPUBREVIEWENDDATE";
        /// <summary>
        /// The LovNames member of the same name is DPUBSTATUS, and PublicationOutputStatusNames
        /// holds the VPUBSTATUS values.
        /// </summary>
        public const string PublicationOutputStatus = "FISHPUBSTATUS";
        public const string PublicationReleased = "FISHISRELEASED";
        public const string PublishCompareVersion = "FISHPUBCOMPARE";
        public const string PublishEndDate = "FISHPUBENDDATE";
        public const string Publisher = "FISHPUBLISHER";
        public const string PublishEventId = "FISHEVENTID";
        public const string PublishPluginConfiguration = "FISHPUBLISHPLUGINCONFIG";
        public const string PublishReport = "FISHPUBREPORT";
        public const string PublishStartDate = "FISHPUBSTARTDATE";
        public const string Query = "FISHQUERY";
        public const string ReadAccess = "READ-ACCESS";
        public const string ReferencedFrozenBaselines = "FISHRELEASELABEL";
        public const string ReportResult = "DISHREPORTRESULT";
        public const string Resolution = "FRESOLUTION";
        public const string Resolutions = "FISHRESOLUTIONS";
        public const string ResolutionsToExport = "FISHRESOLUTIONSTOEXPORT";
        public const string StyleProcessor = "FSTYLEPROCESSOR";
        public const string PubResolveVariables = "FISHPUBRESOLVEVARIABLES";
        public const string IncludeMissingObjects = "FISHINCLUDEMISSINGOBJS";
        public const string CleanUp = "FISHCLEANUP";
        public const string Resources = "FISHRESOURCES";
        public const string ReusableObjects = "FISHREUSABLEOBJECTS";
        public const string ReusableObjectSystemLock = "FSYSTEMLOCK";
        public const string ReusedInVersion = "FREUSEDINVERSION";
        public const string RevisionCounter = "FISHREVCOUNTER";
        public const string RevisionHistoryLogging = "FHISTORYLOGGING";
        public const string RevisionLog = "FISHREVISIONLOG";
        public const string Revisions = "FISHREVISIONS";
        public const string Score = "ISHSCORE";
        public const string ServerUri = "FISHDITADLVRSERVERURI";
        public const string Size = "DISHSIZE";
        public const string SourceLanguage = "FSOURCELANGUAGE";
        public const string SourceType = "DISHSOURCETYPE";
        /// <summary>
        /// Status and WorkflowStatus both hold FSTATUS, whereas LovNames.Status is DSTATUS.
        /// </summary>
        public const string Status = "FSTATUS";
        public const string StatusType = "FISHSTATUSTYPE";
        public const string SuccessfulPlugins = "FISHPLUGINS";
        public const string SystemLanguage = "FMASTERLNG";
        public const string SystemResolution = "FISHSYSTEMRESOLUTION";
        public const string TargetIds = "FISHTARGETS";
        public const string Title = "FTITLE";
        public const string ToBeTranslatedWordCount = "FISHTOBETRANSLWC";
        public const string TranslationJobAlias = "FISHTRANSJOBALIAS";
        public const string TranslationJobIncludesAlreadyTranslatedItems = "FISHTRANSJOBINCLTRANSLTD";
        /// <summary>
        /// TranslationJobName reuses FNAME from FolderName.
        /// </summary>
        public const string TranslationJobName = "FNAME";
        public const string TranslationJobRequiredDate = "FISHTRANSJOBREQUIREDDATE";
        public const string TranslationJobSentOutBy = "FISHTRANSJOBSENTOUTBY";
        public const string TranslationJobSourceLanguage = "FISHTRANSJOBSRCLNG";
        public const string TranslationJobStatus = "FISHTRANSJOBSTATUS";
        public const string TranslationJobTargetFields = "FISHTRANSJOBTARGETFIELDS";
        public const string TranslationJobTargetLanguages = "DISHTRANSLATIONJOBTARGETLANGUAGES";
        public const string TranslationJobTranslationTemplateId = "FISHTRANSJOBTRANSTEMPLID";
        public const string TranslationJobType = "FISHTRANSJOBTYPE";
        public const string TranslationLoad = "FISHTRANSLATIONLOAD";
        public const string TranslationManagementStartDate = "FTRANSLSTARTDATE";
        public const string UserDisplayName = "FISHUSERDISPLAYNAME";
        public const string UserFailedAttempts = "FISHFAILEDATTEMPTS";
        /// <summary>
        /// Same FUSERGROUP as Owner.
        /// </summary>
        public const string UserGroups = "FUSERGROUP";
        public const string UserGroupName = "FISHUSERGROUPNAME";
        public const string UserLanguage = "FISHUSERLANGUAGE";
        public const string UserLastLoginOn = "FISHLASTLOGINON";
        public const string UserLockedSince = "FISHLOCKEDSINCE";
        /// <summary>
        /// UserName is USERNAME, the same string as LovNames.UserName, so here field and list share
        /// one spelling, unlike most such pairs.
        /// </summary>
        public const string UserName = "USERNAME";
        public const string UserRoleName = "FISHUSERROLENAME";
        public const string UserRoles = "FISHUSERROLES";
        public const string VariableIds = "FISHVARASSIGNED";
        public const string VariableLinks = "FISHVARINUSE";
        public const string Version = "VERSION";
        /// <summary>
        /// VersionNumber is an alias that compiles to VERSION, the same as Version, so both select
        /// one field.
        /// </summary>
        public const string VersionNumber = Version;
        public const string FishApprovedAssigneesCount = "FISHAPPROVEDASSIGNEESCOUNT";
        public const string FishAssignee = "FISHASSIGNEE";
        public const string FishAssignees = "FISHASSIGNEES";
        /// <summary>
        /// FishModifiedBy aliases ModifiedBy, so its value is FISHMODIFIEDBY.
        /// </summary>
        public const string FishModifiedBy = ModifiedBy;
        public const string FishProjectCreator = "FISHPROJECTCREATOR";
        public const string FishProjectStatus = "FISHPROJECTSTATUS";
        /// <summary>
        /// Refers to WorkingLanguage, declared further down; C# allows this between constants. The
        /// value is FISHPUBSOURCELANGUAGES, which matches this member's name rather than
        /// WorkingLanguage's.
        /// </summary>
        public const string FishPubSourceLanguages = WorkingLanguage;
        public const string FishPublications = "FISHPUBLICATIONS";
        public const string FishSignoffDate = "FISHSIGNOFFDATE";
        public const string FishSignoffMessage = "FISHSIGNOFFMESSAGE";
        public const string FishSignoffStatus = "FISHSIGNOFFSTATUS";
        public const string FishTotalAssigneesCount = "FISHTOTALASSIGNEESCOUNT";
        public const string VersionCardId = "ISHVERSIONREF";
        public const string WordCount = "FISHWORDCOUNT";
        /// <summary>
        /// Same FSTATUS as Status.
        /// </summary>
        public const string WorkflowStatus = "FSTATUS";
        public const string WorkingLanguage = "FISHPUBSOURCELANGUAGES";
        public const string WorkingResolution = "FISHREQUIREDRESOLUTIONS";
        public const string PubLogicalId = "FISHPUBLOGICALID";
        public const string PubVersion = "FISHPUBVERSION";
        public const string RevisionId = "FISHREVISIONID";
        public const string ContentObjLanguage = "FISHCONTENTOBJLANGUAGE";
        public const string ContentObjLogicalId = "FISHCONTENTOBJLOGICALID";
        public const string ContentObjVersion = "FISHCONTENTOBJVERSION";
        public const string ReportConfiguration = "FISHREPORTCONFIGURATION";
        public const string InternalTaxonomyConfiguration = "FISHTAXONOMYCONFG";

        /// <summary>
        /// Deprecated holds a field name kept apart from the current set; callers reach it as
        /// FieldNames.Deprecated.OldCheckedOutBy.
        /// </summary>
        public static class Deprecated
        {
            public const string OldCheckedOutBy = "CHECKED-OUT-BY";
        }
    }
}
