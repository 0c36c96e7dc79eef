/*
 * Defines string constants that serve as identifiers. Names starting with D, plus USERNAME,
 * BOOLEAN and FIELD_CLASS, identify whole lists, and names starting with V identify single values.
 * Most value groups repeat their list name after the V, so VUSERROLEADMINISTRATOR carries
 * DUSERROLE's USERROLE and VPROJECTSTATUSCLOSED carries DPROJECTSTATUS's PROJECTSTATUS. Every
 * member is const, so the compiler copies each string into the code that reads it. A changed value
 * therefore only reaches assemblies rebuilt against the new one.
 */
using System;
namespace Dalvovia.RalreRa.Configuration.Common {
	///<summary>
	/// List of Values element constants.
	///</summary>
	public static class LOVElements
	{
		/// <summary>
		/// DocumentReleases and BaselineLov hold the same string, so they are interchangeable
		/// wherever the value is compared. Both cannot appear as case labels in one switch, because
		/// C# rejects duplicate constant labels.
		/// </summary>
		public const string DocumentReleases = "DDOCUMENTRELEASE";
		public const string BaselineLov = "DDOCUMENTRELEASE";
		public const string BaselineEntrySource = "DBASELINEENTRYSOURCE";
		public const string BaselineCompleteMode = "DBASELINECOMPLETEMODE";
		public const string Resolution = "DRESOLUTION";
		public const string Language = "DLANGUAGE";
		/// <summary>
		/// USERNAME, BOOLEAN and FIELD_CLASS lack the leading D that the other list names carry, so
		/// telling list names apart by their first letter would miss these three.
		/// </summary>
		public const string UserName = "USERNAME";
		public const string UserType = "DUSERTYPE";
		public const string OutputFormatName = "DOUTPUTFORMATNAME";
		public const string Boolean = "BOOLEAN";
		public const string FolderContentType = "DDOCTYPE";
		/// <summary>
		/// UserGroup, ReadAccess and WriteAccess all equal DUSERGROUP, so a received value cannot
		/// show which of the three members produced it.
		/// </summary>
		public const string UserGroup = "DUSERGROUP";
		public const string ReadAccess = "DUSERGROUP";
		public const string WriteAccess = "DUSERGROUP";
		public const string UserRole = "DUSERROLE";
		public const string Status = "DSTATUS";
		public const string AnnotationStatus = "DANNOTATIONSTATUS";
		public const string PublicationStatus = "DPUBSTATUS";
		public const string TranslationJobStatus = "DTRANSJOBSTATUS";
		public const string TranslationJobItemStatus = "DTRANSJOBITEMSTATUS";
		public const string TranslationJobType = "DTRANSJOBTYPE";
		public const string BackgroundTaskStatus = "DBACKGROUNDTASKSTATUS";
		public const string BackgroundTaskEventType = "DEVENTTYPE";
		public const string EDTName = "DEDTNAME";
		public const string ResolutionsToExport = "DRESOLUTIONSTOEXPORT";
		public const string Privileges = "DPRIVILEGE";
		public const string FieldClass = "FIELD_CLASS";
		public const string ProjectStatus = "DPROJECTSTATUS";

		/// <summary>
		/// Role values share the VUSERROLE prefix, which repeats the DUSERROLE list name after the
		/// V.
		/// </summary>
		public const string UserRoleAdministrator = "VUSERROLEADMINISTRATOR";
		public const string UserRoleTranslatorService = "VUSERROLETRANSLATORSERVICE";

		/// <summary>
		/// User type values follow the same pattern as the roles, with VUSERTYPE repeating the
		/// DUSERTYPE list name.
		/// </summary>
		public const string UserTypeInternal = "VUSERTYPEINTERNAL";
		public const string UserTypeExternal = "VUSERTYPEEXTERNAL";

		/// <summary>
		/// The job statuses from Definition to Cancelled and the export and rollback statuses below
		/// all start with VTRANSJOBSTATUS. A prefix test on it matches all seventeen: nine here and
		/// eight in the next group.
		/// </summary>
		public const string TranslationJobStatusDefinition = "VTRANSJOBSTATUSDEFINITION";
		public const string TranslationJobStatusReadyForTranslation = "VTRANSJOBSTATUSREADYFORTRANSLATION";
		public const string TranslationJobStatusResolving = "VTRANSJOBSTATUSRESOLVING";
		public const string TranslationJobStatusResolved = "VTRANSJOBSTATUSRESOLVED";
		public const string TranslationJobStatusSending = "VTRANSJOBSTATUSSENDING";
		public const string TranslationJobStatusInTranslation = "VTRANSJOBSTATUSINTRANSLATION";
		public const string TranslationJobStatusCompleted = "VTRANSJOBSTATUSCOMPLETED";
		public const string TranslationJobStatusFailed = "VTRANSJOBSTATUSFAILED";
		public const string TranslationJobStatusCancelled = "VTRANSJOBSTATUSCANCELLED";

		/// <summary>
		/// These export and rollback statuses share the VTRANSJOBSTATUS prefix with the job
		/// statuses above, although they sit in a separate group.
		/// </summary>
		public const string TranslationJobStatusExportCompleted = "VTRANSJOBSTATUSEXPORTCOMPLETED";
		public const string TranslationJobStatusExportCompletedWithWarnings = "VTRANSJOBSTATUSEXPORTCOMPLETEDWITHWARNINGS";
		public const string TranslationJobStatusItemsRollbackPending = "VTRANSJOBSTATUSITEMSROLLBACKPENDING";
		public const string TranslationJobStatusItemsRollback = "VTRANSJOBSTATUSITEMSROLLBACK";
		public const string TranslationJobStatusItemsRollbackFailed = "VTRANSJOBSTATUSITEMSROLLBACKFAILED";
		public const string TranslationJobStatusJobRollbackPending = "VTRANSJOBSTATUSJOBROLLBACKPENDING";
		public const string TranslationJobStatusJobRollback = "VTRANSJOBSTATUSJOBROLLBACK";
		public const string TranslationJobStatusJobRollbackFailed = "VTRANSJOBSTATUSJOBROLLBACKFAILED";

		/// <summary>
		/// Job type values end in short suffixes rather than the words in the member names, so
		/// compare against these constants, not against text built from the names.
		/// </summary>
		public const string TranslationJobTypeWorldServer = "VTRANSJOBTYPEWS";
		public const string TranslationJobTypeFileSystem = "VTRANSJOBTYPEFS";
		public const string TranslationJobTypeTms = "VTRANSJOBTYPETMS";

		/// <summary>
		/// Item status values start with VTRANSJOBITEMSTATUS, which does not begin with
		/// VTRANSJOBSTATUS, so a prefix test for job statuses never picks up item statuses.
		/// </summary>
		public const string TranslationJobItemStatusResolved = "VTRANSJOBITEMSTATUSRESOLVED";
		public const string TranslationJobItemStatusTranslated = "VTRANSJOBITEMSTATUSTRANSLATED";
		public const string TranslationJobItemStatusInTranslation = "VTRANSJOBITEMSTATUSINTRANSLATION";
		public const string TranslationJobItemStatusTranslationInReview = "VTRANSJOBITEMSTATUSTRANSLATIONINREVIEW";
		public const string TranslationJobItemStatusCancelled = "VTRANSJOBITEMSTATUSCANCELLED";
		public const string TranslationJobItemStatusSkippedSending = "VTRANSJOBITEMSTATUSSKIPPEDSENDING";
		public const string TranslationJobItemStatusSkippedRetrieving = "VTRANSJOBITEMSTATUSSKIPPEDRETRIEVING";
		public const string TranslationJobItemStatusCancellationRequested = "VTRANSJOBITEMSTATUSCANCELLATIONREQUESTED";

		/// <summary>
		/// These two destination values use the VJOBSPECDESTINATION prefix, which no list name in
		/// this class repeats after a D.
		/// </summary>
		public const string JobSpecificationDestinationWatch = "VJOBSPECDESTINATIONWATCH";
		public const string JobSpecificationDestinationOnHold = "VJOBSPECDESTINATIONONHOLD";

		/// <summary>
		/// Content object status values share the VSTATUS prefix, which repeats the DSTATUS list
		/// name after the V.
		/// </summary>
		public const string ContentObjectStatusTobeTranslated = "VSTATUSTOBETRANSLATED";
		public const string ContentObjectStatusInTranslation ="VSTATUSINTRANSLATION";
		public const string ContentObjectStatusTranslationInReview ="VSTATUSTRANSLATIONINREVIEW";
		/// <summary>
		/// ContentObjectStatusTranslationApproved holds VSTATUSTRANSLATED rather than a value
		/// ending in APPROVED, so stored data and comparisons carry the word TRANSLATED for this
		/// state.
		/// </summary>
		public const string ContentObjectStatusTranslationApproved="VSTATUSTRANSLATED";
		public const string ContentObjectStatusTranslationRejected="VSTATUSTRANSLATIONREJECTED";
		/// <summary>
		/// Baseline complete mode values repeat the DBASELINECOMPLETEMODE list name after the V.
		/// </summary>
		public const string BaselineCompleteModeLatestAvailable = "VBASELINECOMPLETEMODELATESTAVAILABLE";
		public const string BaselineCompleteModeLatestReleased = "VBASELINECOMPLETEMODELATESTRELEASED";
		public const string BaselineCompleteModeFirstVersion = "VBASELINECOMPLETEMODEFIRSTVERSION";

		public const string BackgroundTaskStatusPending = "VBACKGROUNDTASKSTATUSPENDING";
		public const string BackgroundTaskStatusSkipped = "VBACKGROUNDTASKSTATUSSKIPPED";
		public const string BackgroundTaskStatusExecuting = "VBACKGROUNDTASKSTATUSEXECUTING";
		/// <summary>
		/// FinishedSuccessfully is stored as VBACKGROUNDTASKSTATUSSUCCESS, a value shorter than the
		/// member name suggests.
		/// </summary>
		public const string BackgroundTaskStatusFinishedSuccessfully = "VBACKGROUNDTASKSTATUSSUCCESS";
		public const string BackgroundTaskStatusFailed = "VBACKGROUNDTASKSTATUSFAILED";

		/// <summary>
		/// Privilege values share the VPRIVILEGE prefix, which repeats the DPRIVILEGE list name
		/// after the V.
		/// </summary>
		public const string SystemAdministratorPrivilege = "VPRIVILEGESYSTEMADMINISTRATOR";
		public const string TranslationManagementPrivilege = "VPRIVILEGETRANSLATIONMANAGEMENT";
		public const string WorkflowSettingsPrivilege = "VPRIVILEGEWORKFLOWSETTINGS";
		public const string PluginSettingsPrivilege = "VPRIVILEGEPLUGINSETTINGS";
		public const string UserManagementPrivilege = "VPRIVILEGEUSERMANAGEMENT";
		public const string ListOfValuesManagementPrivilege = "VPRIVILEGELISTOFVALUESMANAGEMENT";
		public const string OutputFormatsManagementPrivilege = "VPRIVILEGEOUTPUTFORMATSMANAGEMENT";
		public const string InboxSettingsPrivilege = "VPRIVILEGEINBOXSETTINGS";
		public const string TranslationSettingsPrivilege = "VPRIVILEGETRANSLATIONSETTINGS";
		public const string EventMonitorPrivilege = "VPRIVILEGEEVENTMONITOR";
		/// <summary>
		/// UnreleasePublicationOutput has no Privilege suffix in its member name, yet its value
		/// carries the VPRIVILEGE prefix like the rest of this group.
		/// </summary>
		public const string UnreleasePublicationOutput = "VPRIVILEGEUNRELEASEPUBLICATIONOUTPUT";
		public const string UndoCheckoutContentPrivilege = "VPRIVILEGEUNDOCHECKOUTCONTENT";
		public const string MoveObjectPrivilege = "VPRIVILEGEMOVEOBJECT";
		public const string ProjectManagementPrivilege = "VPRIVILEGEPROJECTMANAGEMENT";
		/// <summary>
		/// The value drops the Internal part of the member name and reads
		/// VPRIVILEGETAXONOMYMANAGEMENT.
		/// </summary>
		public const string InternalTaxonomyManagementPrivilege = "VPRIVILEGETAXONOMYMANAGEMENT";
		public const string MetricsManagementPrivilege = "VPRIVILEGEMETRICSMANAGEMENT";

		/// <summary>
		/// Sign-off values use the VSIGNOFFSTATUS prefix, which no list name in this class repeats
		/// after a D.
		/// </summary>
		public const string SignOffStatusPending = "VSIGNOFFSTATUSPENDING";
		public const string SignOffStatusDone = "VSIGNOFFSTATUSDONE";

		/// <summary>
		/// Project status values repeat the DPROJECTSTATUS list name after the V.
		/// </summary>
		public const string ProjectStatusClosed = "VPROJECTSTATUSCLOSED";
		public const string ProjectStatusOngoing = "VPROJECTSTATUSONGOING";

		/// <summary>
		/// These two values start with VRESOLUTIONSTOEXPORT, matching the DRESOLUTIONSTOEXPORT list
		/// name after the V.
		/// </summary>
		public const string ExportAllResolutions = "VRESOLUTIONSTOEXPORTALLRESOLUTIONS";
		public const string ExportOnlyFirstMatchingResolution = "VRESOLUTIONSTOEXPORTFIRSTMATCHINGRESOLUTIONONLY";
	}
}
