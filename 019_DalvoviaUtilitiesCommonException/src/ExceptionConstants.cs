/*
 * Turns signed integer error numbers into members of the nested ResourceIds enum, using a fixed
 * lookup table. The static constructor fills the private dictionary once, before the class is
 * first used, so ConvertToResourceId never reads an unset table. A caller passes a number and gets
 * back the member stored under that key, or an ArgumentOutOfRangeException when the key is absent.
 * The table and the enum are kept in step by hand: the table pairs each number with the enum
 * member of the same value, so a new member can only be converted once it also has an entry in the
 * table.
 */
using System;
using System.Collections.Generic;


namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// Being static, the class cannot be instantiated and holds only shared state. Outside code
    /// names the nested enum as ExceptionConstants.ResourceIds. Going the other way, from a member
    /// back to its number, needs no table: a plain (int) cast on the member gives the value, for
    /// example (int)ResourceIds.AccessDenied is -2.
    /// </summary>
    public static class ExceptionConstants
    {
        /// <summary>
        /// Keys are raw error numbers and values are enum members. InitializeResources assigns the
        /// field from the static constructor, and ConvertToResourceId only reads it afterwards. The
        /// field is typed as the interface, but the concrete Dictionary behind it hashes its keys,
        /// so a lookup costs about the same whether the table holds ten entries or several hundred.
        /// </summary>
        static IDictionary<int, ResourceIds> _resources;

        /// <summary>
        /// The runtime runs a static constructor once, before the first access to any static
        /// member, and makes concurrent first callers wait until it finishes, so every caller sees
        /// a filled table. If the constructor throws, for example because of a duplicate key in the
        /// table, the type fails to initialize, and every later use of the class throws
        /// TypeInitializationException.
        /// </summary>
        static ExceptionConstants()
        {
            // This is the only place in the class that calls the table builder, so the table is
            // built exactly once.
            InitializeResources();
        }

        /// <summary>
        /// Returns the enum member stored under errorNumber. For example, -102 returns
        /// ObjectNotFound and 0 returns NoError, while -19 is not in the table and throws. This
        /// differs from a direct (ResourceIds)errorNumber cast, which accepts any int, including
        /// ones with no declared member. Here, only numbers listed in the table get through.
        /// </summary>
        public static ResourceIds ConvertToResourceId(int errorNumber)
        {
            // TryGetValue assigns this out variable. On a miss it holds default(ResourceIds),
            // which is NoError (value 0), but the throw below stops that value from ever being
            // returned.
            ResourceIds rs;
            // A single TryGetValue does both the presence check and the fetch. A miss returns
            // false instead of throwing KeyNotFoundException, as the indexer would, which lets the
            // method raise its own exception type for unknown numbers.
            if (!_resources.TryGetValue(errorNumber, out rs))
            {
                // The text put into the exception quotes the rejected number inside single quotes.
                // For -276 it reads Unknown ResourceId: '-276' with a trailing space, so the
                // offending code can be seen in logs.
                throw new ArgumentOutOfRangeException(String.Format("Unknown ResourceId: '{0}' ", errorNumber));
            }
            // Reached only when the key exists, so the value returned is always one that was added
            // to the table.
            return rs;
        }

        /// <summary>
        /// Builds a new dictionary and assigns it to the field, replacing any earlier one. The
        /// static constructor is its only caller in this class.
        /// </summary>
        private static void InitializeResources()
        {
            // The collection initializer calls Add once per entry, in the order written. A
            // repeated key makes Add throw ArgumentException at that entry, which then fails the
            // static constructor. The order has no effect on lookups, so entries placed out of
            // numeric order, such as -265 after -129 and -264 before -224, resolve just like the
            // others. The compiler does not check that a key matches its member's value: an entry
            // like { -103, ResourceIds.ObjectNotFound } would compile and convert -103 to a member
            // whose own value is -102.
            _resources = new Dictionary<int, ResourceIds>
            {
                { 0, ResourceIds.NoError },
                { -1, ResourceIds.SystemFailure },
                { -2, ResourceIds.AccessDenied },
                { -3, ResourceIds.DBNoConnection },
                { -4, ResourceIds.AccessDeniedPasswordLock },
                { -5, ResourceIds.AccessDeniedPasswordAgedOut },
                { -6, ResourceIds.AccessDeniedUserDisabled },
                { -10, ResourceIds.NewPasswordPasswordTooLarge },
                { -11, ResourceIds.NewPasswordPasswordTooSmall },
                { -12, ResourceIds.NewPasswordPasswordHistory },
                { -13, ResourceIds.NewPasswordPasswordCompexity },
                { -14, ResourceIds.AccessDeniedProfileMismatch },
                { -15, ResourceIds.AccessDeniedNoContext },
                { -16, ResourceIds.AccessDeniedNoAppInfo },
                { -17, ResourceIds.ContextExpired },
                { -18, ResourceIds.AccessDeniedInvalidApplicationName },
                { -20, ResourceIds.NotImplemented },
                { -21, ResourceIds.RalreRaAggregate },
                { -25, ResourceIds.RalreRaInvalidOperation },
                { -30, ResourceIds.ErrorMessageMissing },
                { -31, ResourceIds.InvalidRegionalSettings },
                { -40, ResourceIds.LoginAccessDeniedConnectionUserNotFoundException },
                { -41, ResourceIds.LoginAccessDeniedConnectionPasswordMismatchException },
                { -42, ResourceIds.LoginAccessDeniedConnectionUserCannotChangePasswordException },
                { -43, ResourceIds.LoginAccessDeniedConnectionPasswordExpiredException },
                { -44, ResourceIds.LoginAccessDeniedConnectionToActiveDirectoryFailedException },
                { -45, ResourceIds.LoginAccessDeniedConnectionPasswordHostMismatchException },
                { -46, ResourceIds.LoginAccessDeniedConnectionPasswordStorageFailedException },
                { -47, ResourceIds.LoginAccessDeniedConnectionPasswordInvalidLDAPPathException },
                { -48, ResourceIds.LoginAccessDeniedConnectionPasswordADScheduledUpdateException },
                { -49, ResourceIds.LoginAccessDeniedHostAuthenticationFailedException },
                { -50, ResourceIds.LoginAccessDeniedHostInactiveException },

                { -101, ResourceIds.FolderNotEmpty },
                { -102, ResourceIds.ObjectNotFound },
                { -103, ResourceIds.SetupFailure },
                { -104, ResourceIds.UsergroupNotEmpty },
                { -105, ResourceIds.LOVProblem },
                { -106, ResourceIds.InvalidElementName },
                { -107, ResourceIds.SecurityProblem },
                { -108, ResourceIds.DuplicateValueError },
                { -109, ResourceIds.ObjectAlreadyExist },
                { -110, ResourceIds.XMLParseError },
                { -111, ResourceIds.XMLIncorrectIdError },
                { -112, ResourceIds.ObjectModifiedByOthers },
                { -113, ResourceIds.InvalidValue },
                { -114, ResourceIds.CardAccessDenied },
                { -115, ResourceIds.Referenced },
                { -116, ResourceIds.ObjectNoLongerExists },
                { -117, ResourceIds.ObjectNotPartOfUserGroup },
                { -118, ResourceIds.AdministratorRightRequired },
                { -119, ResourceIds.LngIsCheckedOut },
                { -120, ResourceIds.LngIsReleased },
                { -121, ResourceIds.InvalidOutputConfiguration },
                { -122, ResourceIds.InvalidPassword },
                { -123, ResourceIds.NotAllOutOfDate },
                { -124, ResourceIds.DocumentToBeApproved },
                { -125, ResourceIds.LanguageIsMandatory },
                { -126, ResourceIds.FieldCannotBeSet },
                { -127, ResourceIds.ObjectAlreadyMoved },
                { -128, ResourceIds.CannotBeMovedToItSelf },
                { -129, ResourceIds.InvalidDocTypeforFolder },
                { -265, ResourceIds.InvalidFolderType },
                { -130, ResourceIds.LngHasSystemLock },
                { -131, ResourceIds.SearcherNotStarted },
                { -132, ResourceIds.LngIsCheckedOutBySameUser },
                { -133, ResourceIds.LngNotCheckedOut },
                { -134, ResourceIds.InvalidStatusTransition },
                { -135, ResourceIds.SearcherSyntaxError },
                { -136, ResourceIds.AlreadyAnAuthLngForVersion },
                { -137, ResourceIds.FolderDoesnotExist },
                { -138, ResourceIds.InvalidConditionSyntax },
                { -139, ResourceIds.ObjectStillInUse },
                { -140, ResourceIds.ObjectInUse },
                { -141, ResourceIds.InvalidStatusTransitionDueToPlugins },
                { -142, ResourceIds.InvalidVersionNr },
                { -143, ResourceIds.InvalidLanguage },
                { -144, ResourceIds.InvalidResolution },
                { -145, ResourceIds.VersionIsMandatory },
                { -146, ResourceIds.ObjectNotProcessed },
                { -147, ResourceIds.InvalidCharacters },
                { -150, ResourceIds.StatusConfModifiedByOtherUser },
                { -151, ResourceIds.StatusConfInvalid },
                { -152, ResourceIds.StatusUsedInTransitions },
                { -153, ResourceIds.StatusUsedInInboxDefinitions },
                { -154, ResourceIds.InCorrectInboxDefinition },
                { -155, ResourceIds.DocumentNotFound },
                { -156, ResourceIds.InvalidLogicalId },
                { -157, ResourceIds.InvalidField },
                { -158, ResourceIds.CannotMoveToItsChildren },
                { -159, ResourceIds.UserAlreadyExists },
                { -160, ResourceIds.FolderAlreadyExists },
                { -161, ResourceIds.QueryFolderWithoutQuery },
                { -162, ResourceIds.RequiredParameterNotFound },
                { -163, ResourceIds.XMLIncorrectLngError },
                { -164, ResourceIds.NoBranchingAllowed },
                { -165, ResourceIds.TooManyValues },
                { -166, ResourceIds.NotEnoughValues },
                { -167, ResourceIds.InvalidFileName },
                { -168, ResourceIds.VersionContainsBranch },
                { -169, ResourceIds.ValueTooLong },
                { -170, ResourceIds.MissingPublication },
                { -171, ResourceIds.MissingLanguages },

                // misc
                { -200, ResourceIds.LngIsCheckedOutOrReleased },
                { -201, ResourceIds.NewPasswordDiffersFromConfirmPassword },
                { -203, ResourceIds.ErrorLoadingXML },
                { -204, ResourceIds.ErrorLoadingXSL },
                { -205, ResourceIds.InCompleteResult },
                { -206, ResourceIds.InvalidProcessingInstruction },
                { -207, ResourceIds.MissingProcessingInstruction },
                { -208, ResourceIds.ExtraProcessingInstruction },
                { -209, ResourceIds.ObjectUsedAsResource },
                { -210, ResourceIds.InvalidStartBaseline },
                { -211, ResourceIds.StartBaselineNotReleased },
                { -212, ResourceIds.BaselineAlreadyReleased },
                { -213, ResourceIds.NotAllObjectsVersioned },
                { -214, ResourceIds.NotAllObjectsReleased },
                { -215, ResourceIds.NotAllObjectsExist },
                { -216, ResourceIds.ObjectUsedOnFrozenBaseline },
                { -217, ResourceIds.DuplicateVariableAssignment },
                { -218, ResourceIds.VariableNotAssigned },
                { -219, ResourceIds.MissingObjectFragments },
                { -220, ResourceIds.PrimaryIndexTermMandatory },
                { -221, ResourceIds.SecondaryIndexTermMandatoryWhenTertiary },
                { -222, ResourceIds.IndexTermAssignedWithoutAnchor },
                { -223, ResourceIds.InvalidIndexTerm },

                { -264, ResourceIds.SecurityRuleViolatedOnOwnerAccess },
                { -224, ResourceIds.SecurityRuleViolatedInSubFolders },
                { -225, ResourceIds.SecurityRuleViolatedInParentFolder },
                { -226, ResourceIds.SecurityRuleViolatedInTargetFolder },
                { -227, ResourceIds.ErrorRunningPlugin },
                { -228, ResourceIds.PluginDuplicateValue },
                { -229, ResourceIds.PluginMissingConrefBegin },

                { -250, ResourceIds.InvalidReusableObjectReference },
                { -251, ResourceIds.ReuseNotOnLatestVersion },
                { -252, ResourceIds.LanguageNotAvailableUnderLatestVersionOfReusableObject },
                { -253, ResourceIds.NoReleasedSourceDocumentFound },

                { -254, ResourceIds.SystemFieldCannotBeSet },
                { -255, ResourceIds.NotEnoughRights },
                { -256, ResourceIds.SuccessfullyLoggedOut },
                { -257, ResourceIds.InvalidConfigurationPart },

                { -258, ResourceIds.NoErrorNumber },
                { -259, ResourceIds.RegisterEvent },

                { -263, ResourceIds.TerminatedWithErrorsOrWarnings },

                { -270, ResourceIds.UpdateViolatedWorkflow },
                { -271, ResourceIds.CreateViolatedWorkflow },
                { -272, ResourceIds.TerminologyUpdateFailed },
                { -273, ResourceIds.InvalidStatusTransitionDueToCheckout },
                { -274, ResourceIds.OnlyPossibleOnSourceLanguage },
                { -275, ResourceIds.NotPossibleOnFrozenBaseline },
                { -277, ResourceIds.ReplaceAllLanguagesNotAllowed },
                { -278, ResourceIds.InvalidStatusForAction },
                { -279, ResourceIds.ObjectIsReleased },
                { -280, ResourceIds.InvalidObjectType },

                { -281, ResourceIds.FreezeFailureMasterRefMissing },
                { -282, ResourceIds.ObjectUsedAsMasterRef },

                { -283, ResourceIds.LogicalIdTooLong },

                { -284, ResourceIds.TranslationMgmtFromLanguageMissing },

                { -285, ResourceIds.InboxConfModifiedByOtherUser },

                { -286, ResourceIds.BaselineNotReleased },
                { -287, ResourceIds.ReplaceLanguageNotAllowed },
                { -288, ResourceIds.NotSupportedObjectType },

                { -1020, ResourceIds.ConditionEvaluationError },
                { -1021, ResourceIds.ConditionParseError },

                { -1100, ResourceIds.InvalidProductDefinition },

                { -1200, ResourceIds.SchemaConfigurationError },
                { -1201, ResourceIds.SchemaValidationError },

                { -1300, ResourceIds.InvalidInputParameters },
                { -1301, ResourceIds.NoProductDefintionSpecified },

                { -1400, ResourceIds.InvalidConditionName },
                { -1401, ResourceIds.InvalidConditionValue },
                { -1402, ResourceIds.ConditionNameContainsInvalidChars },
                { -1403, ResourceIds.ConditionValueContainsInvalidChars },

                { -1501, ResourceIds.UnexpectedToken },
                { -1502, ResourceIds.MissingConditionName },
                { -1503, ResourceIds.MissingConditionValue },
                { -1504, ResourceIds.MissingOpenBracket },
                { -1505, ResourceIds.MissingCloseBracket },
                { -1506, ResourceIds.MissingOperator },

                { -1800, ResourceIds.InitializationFailure },

                // Publication Failures (2000 - 2999)
                { -2005, ResourceIds.NoVersionSelected },
                { -2006, ResourceIds.ObjectMissing },
                { -2007, ResourceIds.ObjectNotReleased },
                { -2008, ResourceIds.InvalidAccordingToDTD },
                { -2009, ResourceIds.VariableNotResolved },
                { -2010, ResourceIds.ConrefNotResolved },
                { -2011, ResourceIds.HyperlinkTargetMissing },
                { -2012, ResourceIds.LinkTargetMissing },
                { -2013, ResourceIds.DuplicateVariableAssignmentInPublication },
                { -2014, ResourceIds.PublicationIsValidReleaseCandidate },
                { -2015, ResourceIds.PublicationIsDraft },
                { -2016, ResourceIds.PublicationContainsNoStatusReport },
                { -2017, ResourceIds.ResolutionUnavailable },
                { -2018, ResourceIds.DuplicateKeyDefinitionInPublication },

                // StatusReport Consistency Warnings (2020 - 2029)
                { -2020, ResourceIds.StatusReport },
                { -2021, ResourceIds.StatusReportSharedBaseline },
                { -2022, ResourceIds.StatusReportDifferentResolution },
                { -2023, ResourceIds.StatusReportDifferentLanguage },
                { -2024, ResourceIds.StatusReportCondionalFiltering },

                { -23002, ResourceIds.StoreResultInvalidContext },
                { -23003, ResourceIds.StoreResultInvalidFile },
                { -23004, ResourceIds.StoreResultInvalidPubOutput },

                // Publish Result Plugin Report Errors
                { -24000, ResourceIds.PluginDetectedRejectReleaseCandidate },
                { -24001, ResourceIds.PluginDetectedUserCancel },
                { -24002, ResourceIds.CannotLocatePublishResultFile },
                { -24003, ResourceIds.FileNameTooLong },
                { -24004, ResourceIds.FilePathTooLong },

                // INT error numbers start at -100001
                // internal errors for development purposes
                { -100001, ResourceIds.InternalError },
                { -100002, ResourceIds.InternalWarning },

                // Configuration parameters (-101001 to -101999)
                { -101001, ResourceIds.ConfigurationInvalidCombination },
                { -101002, ResourceIds.ConfigurationRequiredParameterNotFound },
                { -101003, ResourceIds.ConfigurationRegistryCannotReadApplicationNameKey },
                { -101004, ResourceIds.ConfigurationResourceDirectoryDoesNotExist },
                { -101005, ResourceIds.ConfigurationResourceFileDoesNotExist },
                { -101006, ResourceIds.ConfigurationRequiredParameterValueNotCorrect },
                { -101007, ResourceIds.DatabaseConfigurationInvalidColumn },
                { -101008, ResourceIds.InvalidDatabaseConfiguration },
                { -101009, ResourceIds.NotSupported },
                { -101010, ResourceIds.ConfigFieldDefinitionNotFoundFailure },

                // Document management errors (-102001 to -102999)
                { -102001, ResourceIds.InvalidObject },
                { -102002, ResourceIds.MissingCardTypeDefinition },
                { -102003, ResourceIds.ObjectNotInitialized },
                { -102004, ResourceIds.ObjectAlreadyInitialized },
                { -102005, ResourceIds.InvalidValueLevelCard },
                { -102006, ResourceIds.MissingValueLevelCard },
                { -102007, ResourceIds.NotEnoughValuesLevelCard },
                { -102008, ResourceIds.TooManyValuesLevelCard },
                { -102009, ResourceIds.ObjectIsReadOnly },
                { -102010, ResourceIds.ObjectTooLong },
                { -102011, ResourceIds.InvalidFilterValueForLov },
                { -102012, ResourceIds.InvalidFilterValue },
                { -102013, ResourceIds.InvalidOperatorForFieldType },
                { -102014, ResourceIds.InvalidNumberOfFilterValuesForOperator },
                { -102015, ResourceIds.FilterQuerySyntaxError },
                { -102016, ResourceIds.PopulatingAnUpdatedFieldValue },

                { -102020, ResourceIds.InvalidTableFilterValue },
                { -102021, ResourceIds.InvalidOperatorForColumnType },
                { -102022, ResourceIds.InvalidNumberOfTableFilterValuesForOperator },
                { -102023, ResourceIds.TableFilterQuerySyntaxError },

                { -102030, ResourceIds.ConstraintsCI_FK_CARD },
                { -102033, ResourceIds.ConstraintsFI_FK_CARD_FIELD },

                // Information sharing
                { -103001, ResourceIds.NoRegisteredCrawlerFound },
                { -103002, ResourceIds.ObjectNotMarkedForDeletion },

                // Metadata errors
                { -104001, ResourceIds.InvalidInformationForType },
                { -104002, ResourceIds.InvalidCardIdForType },
                { -104003, ResourceIds.InvalidFieldForType },
                { -104004, ResourceIds.LovValueUsedOnConfigurationXml },

                // Metadata validation (-105001 to -105999)
                { -105001, ResourceIds.InvalidParameter },
                { -105002, ResourceIds.SchemaValidationFailure },
                { -105003, ResourceIds.InvalidParameterCombination },
                { -105004, ResourceIds.MissingXmlElement },
                { -105005, ResourceIds.MissingXmlAttribute },
                { -105006, ResourceIds.InvalidValueTypeForFieldType },
                { -105007, ResourceIds.FieldAlreadySpecified },
                { -105008, ResourceIds.PreferenceSetAlreadySpecified },
                { -105009, ResourceIds.PreferenceItemAlreadySpecified },
                { -105010, ResourceIds.InvalidCombination },

                // Action errors (-106001 to -106999)
                { -106001, ResourceIds.ObjectHasBeenReplaced },
                { -106002, ResourceIds.UserCannotCreateObject },
                { -106003, ResourceIds.BaselineStillInUse },
                { -106004, ResourceIds.CannotMoveBaseFolder },
                { -106005, ResourceIds.MissingReadAccessOnSourceFolder },
                { -106006, ResourceIds.MissingWriteAccessOnSourceFolder },
                { -106007, ResourceIds.CannotCreateContentFolderInFavorites },
                { -106008, ResourceIds.CannotMoveFolderToFavorites },
                { -106009, ResourceIds.CannotDeleteEvent },
                { -106010, ResourceIds.NoWriteAccessOnSystemObject },
                { -106011, ResourceIds.InvalidCurrentMetadata },
                { -106012, ResourceIds.InvalidCurrentFolder },
                { -106013, ResourceIds.MissingMetadataBinding },
                { -106014, ResourceIds.MetadataBindingHandlerInitializationFailure },
                { -106015, ResourceIds.MetadataBindingHandlerExecutionFailure },
                { -106016, ResourceIds.MetadataBindingHandlerDisposalFailure },
                { -106020, ResourceIds.TargetXmlFileHandlerInitializationFailure },
                { -106021, ResourceIds.TargetXmlFileHandlerExecutionFailure },
                { -106022, ResourceIds.TargetXmlFileHandlerDisposalFailure },
                { -106023, ResourceIds.LeaseNotAvailable },
                { -106024, ResourceIds.PublicationNotDeployed },
                { -106025, ResourceIds.CannotDeleteAnnotationWithReplies },
                { -106026, ResourceIds.FeatureNotEnabled },
                { -106027, ResourceIds.NotEnoughPrivileges },
                { -106028, ResourceIds.InvalidUserForAction },
                { -106029, ResourceIds.ObjectInReleasedPublication },
                { -106030, ResourceIds.ObjectIsNotReleased },
                { -106031, ResourceIds.PublicationInUse },

                // 2.0 API errors (-107001 to -107999)
                { -107001, ResourceIds.API20FirstError },

                // Action errors (-108001 to - 108999)
                { -108001, ResourceIds.ActionProtectedField },

                // Search parameters (-109001 to -109999)
                { -109001, ResourceIds.InvalidSolrConnection },
                { -109002, ResourceIds.BadSolrLuceneRequest },
                { -109003, ResourceIds.NoWebResponse },
                { -109010, ResourceIds.InvalidSearchSyntax },
                { -109011, ResourceIds.InvalidSearchOperatorForFilterField },

                // Plugin errors (-110001 to -110999)
                { -110001, ResourceIds.PluginHostFailure },
                { -110002, ResourceIds.PluginInitializationFailure },
                { -110003, ResourceIds.PluginExecutionFailure },
                { -110004, ResourceIds.PluginDisposalFailure },

                { -111001, ResourceIds.PluginConnectionToExternalSystemFailure },
                { -111002, ResourceIds.PluginIntegrationWithExternalSystemFailure },
                { -111003, ResourceIds.ProcessingXmlFailure },

                // Background task errors (-115001 to -115999)
                { -115001, ResourceIds.TaskExecutionTimeOut },
                { -115002, ResourceIds.TaskExecutionForceStopped },
                { -115003, ResourceIds.TaskLeaseExpired },
                { -115004, ResourceIds.BackgroundTaskHandlerInitializationFailure },
                { -115005, ResourceIds.BackgroundTaskHandlerDisposalFailure },
                
                // Review Workspace errors (-120000 until -120999)
                { -120000, ResourceIds.ReviewEndDateExpired },
                { -120003, ResourceIds.ThumbnailCreationFailed },
                { -120004, ResourceIds.LanguageResolutionNotAvailable },
                { -120008, ResourceIds.PublicationOutputFileMissing },
                { -120009, ResourceIds.ConfirmationPasswordInvalid },
                { -120010, ResourceIds.InvalidOldPassword },
                { -120014, ResourceIds.LanguageObjectNotFound },
                { -120015, ResourceIds.VersionObjectNotFound },
                { -120016, ResourceIds.MissingDefaultLanguage },
                { -120017, ResourceIds.LanguageObjectNotFoundInAnyVersion },
                { -120018, ResourceIds.LanguageObjectNotFoundInVersion },
                { -120019, ResourceIds.VersionObjectNotFoundInObject },
                { -120020, ResourceIds.LanguageOrResolutionNotFoundInVersion },

                // Dalvovia.form errors (-121000 until -121999)
                { -121001, ResourceIds.InvalidFileNameFormat },
                { -121002, ResourceIds.MissingEDTForFile },
                { -121003, ResourceIds.IncompleteForm },
                { -121004, ResourceIds.ShowFormIsRequired },
                { -121005, ResourceIds.CopyPublicationOutputFailed },

                // Dalvovia.connect errors (-125001 until -125099)
                { -125001, ResourceIds.UrlConnectTimeOut },
                { -125002, ResourceIds.UrlConnectTimeOutAfterSeconds },

                // Dalvovia.form dynamic inputs errors (-140000 until -140999)
                { -140000, ResourceIds.LoadingMetadataConfigurationFailed },
                { -140001, ResourceIds.ResolvingReferenceFailed },
                { -140002, ResourceIds.FormDefinitionNotFound },
                { -140003, ResourceIds.LoadingFormDefinitionFailed },
                { -140004, ResourceIds.ResolvingVariableFailed },
                { -140005, ResourceIds.ResolvingFormMetadataFailed },
                { -140006, ResourceIds.LoadingListDefinitionFailed },
                { -140007, ResourceIds.ListDefinitionNotFound },
                { -140008, ResourceIds.ResolvingListMetadataFailed },
                { -140009, ResourceIds.ResolvingMetadataFailed },
            };
        }

        /// <summary>
        /// The underlying type is int, and every member has an explicit value. All values are
        /// negative except NoError. A member written without an initializer takes the previous
        /// member's value plus one, which can silently repeat an existing value, since C# allows
        /// two members to share a value while the dictionary does not. The values group into
        /// numeric blocks with unused numbers between them, and converting an unused number fails.
        /// </summary>
        public enum ResourceIds
        {
            /// <summary>
            /// Zero is the only non-negative member. It is also default(ResourceIds), so a field or
            /// array element of this enum type that was never assigned reads as NoError. Because 0
            /// is a table key, ConvertToResourceId(0) returns it rather than throwing.
            /// </summary>
            NoError = 0,

            // Access Denied, Connection and System Failure errors (-1 to -99)
            SystemFailure = -1,
            /// <summary>
            /// With SystemFailure = -1 above, the block runs without gaps from -1 to -6. The next
            /// member jumps to -10, so -7, -8 and -9 have no member and are rejected by
            /// ConvertToResourceId.
            /// </summary>
            AccessDenied = -2,
            DBNoConnection = -3,
            AccessDeniedPasswordLock = -4,
            AccessDeniedPasswordAgedOut = -5,
            AccessDeniedUserDisabled = -6,
            /// <summary>
            /// Values -10 to -18 follow one after another across the password and access-denied
            /// names. After -18 the sequence jumps to -20, so -19 is unassigned.
            /// </summary>
            NewPasswordPasswordTooLarge = -10,
            NewPasswordPasswordTooSmall = -11,
            NewPasswordPasswordHistory = -12,
            NewPasswordPasswordCompexity = -13,
            AccessDeniedProfileMismatch = -14,
            AccessDeniedNoContext = -15,
            AccessDeniedNoAppInfo = -16,
            ContextExpired = -17,
            AccessDeniedInvalidApplicationName = -18,
            /// <summary>
            /// Only -20, -21 and -25 are used in the range -20 to -29. A lookup of -22, -23, -24 or
            /// -26 to -29 throws.
            /// </summary>
            NotImplemented = -20,
            RalreRaAggregate = -21,
            RalreRaInvalidOperation = -25,
            /// <summary>
            /// The members -30 and -31 close the range before the login group. Numbers -32 to -39
            /// have no member, and the next value is -40 on the unnumbered line above the following
            /// member.
            /// </summary>
            ErrorMessageMissing = -30,
            InvalidRegionalSettings = -31,
            // Login denied by the authentication of a connection or host
            LoginAccessDeniedConnectionUserNotFoundException = -40,
            /// <summary>
            /// Counting -40 on the line above, this block runs with no gaps from -40 to -50, eleven
            /// members in all. After -50 the next value is -101, so -51 to -100 cannot be
            /// converted.
            /// </summary>
            LoginAccessDeniedConnectionPasswordMismatchException = -41,
            LoginAccessDeniedConnectionUserCannotChangePasswordException = -42,
            LoginAccessDeniedConnectionPasswordExpiredException = -43,
            LoginAccessDeniedConnectionToActiveDirectoryFailedException = -44,
            LoginAccessDeniedConnectionPasswordHostMismatchException = -45,
            LoginAccessDeniedConnectionPasswordStorageFailedException = -46,
            LoginAccessDeniedConnectionPasswordInvalidLDAPPathException = -47,
            LoginAccessDeniedConnectionPasswordADScheduledUpdateException = -48,
            LoginAccessDeniedHostAuthenticationFailedException = -49,
            LoginAccessDeniedHostInactiveException = -50,

            // API errors (-101 to -199)
            FolderNotEmpty = -101,
            /// <summary>
            /// Together with FolderNotEmpty = -101 above, the values climb one by one from -101 to
            /// -129 in declaration order.
            /// </summary>
            ObjectNotFound = -102,
            SetupFailure = -103,
            UsergroupNotEmpty = -104,
            LOVProblem = -105,
            InvalidElementName = -106,
            SecurityProblem = -107,
            DuplicateValueError = -108,
            ObjectAlreadyExist = -109,
            XMLParseError = -110,
            XMLIncorrectIdError = -111,
            ObjectModifiedByOthers = -112,
            InvalidValue = -113,
            CardAccessDenied = -114,
            Referenced = -115,
            ObjectNoLongerExists = -116,
            ObjectNotPartOfUserGroup = -117,
            AdministratorRightRequired = -118,
            LngIsCheckedOut = -119,
            LngIsReleased = -120,
            InvalidOutputConfiguration = -121,
            InvalidPassword = -122,
            NotAllOutOfDate = -123,
            DocumentToBeApproved = -124,
            LanguageIsMandatory = -125,
            FieldCannotBeSet = -126,
            ObjectAlreadyMoved = -127,
            CannotBeMovedToItSelf = -128,
            InvalidDocTypeforFolder = -129,
            /// <summary>
            /// Declared in the middle of the -1xx run, but its explicit value is -265, next to
            /// SecurityRuleViolatedOnOwnerAccess = -264 further down. Its position in the list has
            /// no effect on its value. The table entry for -265 sits at the matching spot.
            /// </summary>
            InvalidFolderType = -265,
            /// <summary>
            /// Picks up the run again from -130, after the out-of-sequence -265 member, and
            /// continues to -147. The next member is -150, so -148 and -149 are unassigned.
            /// </summary>
            LngHasSystemLock = -130,
            SearcherNotStarted = -131,
            LngIsCheckedOutBySameUser = -132,
            LngNotCheckedOut = -133,
            InvalidStatusTransition = -134,
            SearcherSyntaxError = -135,
            AlreadyAnAuthLngForVersion = -136,
            FolderDoesnotExist = -137,
            InvalidConditionSyntax = -138,
            ObjectStillInUse = -139,
            ObjectInUse = -140,
            InvalidStatusTransitionDueToPlugins = -141,
            InvalidVersionNr = -142,
            InvalidLanguage = -143,
            InvalidResolution = -144,
            VersionIsMandatory = -145,
            ObjectNotProcessed = -146,
            InvalidCharacters = -147,
            /// <summary>
            /// Values -150 to -171 follow without gaps, ending the -1xx band at MissingLanguages.
            /// Numbers -172 to -199 have no member.
            /// </summary>
            StatusConfModifiedByOtherUser = -150,
            StatusConfInvalid = -151,
            StatusUsedInTransitions = -152,
            StatusUsedInInboxDefinitions = -153,
            InCorrectInboxDefinition = -154,
            DocumentNotFound = -155,
            InvalidLogicalId = -156,
            InvalidField = -157,
            CannotMoveToItsChildren = -158,
            UserAlreadyExists = -159,
            FolderAlreadyExists = -160,
            QueryFolderWithoutQuery = -161,
            RequiredParameterNotFound = -162,
            XMLIncorrectLngError = -163,
            NoBranchingAllowed = -164,
            TooManyValues = -165,
            NotEnoughValues = -166,
            InvalidFileName = -167,
            VersionContainsBranch = -168,
            ValueTooLong = -169,
            MissingPublication = -170,
            MissingLanguages = -171,

            // misc
            LngIsCheckedOutOrReleased = -200,
            /// <summary>
            /// With LngIsCheckedOutOrReleased = -200 above, the misc block uses -200 and -201,
            /// skips -202, and then runs from -203 to -223.
            /// </summary>
            NewPasswordDiffersFromConfirmPassword = -201,
            ErrorLoadingXML = -203,
            ErrorLoadingXSL = -204,
            InCompleteResult = -205,
            InvalidProcessingInstruction = -206,
            MissingProcessingInstruction = -207,
            ExtraProcessingInstruction = -208,
            ObjectUsedAsResource = -209,
            InvalidStartBaseline = -210,
            StartBaselineNotReleased = -211,
            BaselineAlreadyReleased = -212,
            NotAllObjectsVersioned = -213,
            NotAllObjectsReleased = -214,
            NotAllObjectsExist = -215,
            ObjectUsedOnFrozenBaseline = -216,
            DuplicateVariableAssignment = -217,
            VariableNotAssigned = -218,
            MissingObjectFragments = -219,
            PrimaryIndexTermMandatory = -220,
            SecondaryIndexTermMandatoryWhenTertiary = -221,
            IndexTermAssignedWithoutAnchor = -222,
            InvalidIndexTerm = -223,

            /// <summary>
            /// Declared first in this group, but its value -264 is higher in magnitude than the
            /// -224 to -229 members that follow. Numbers -230 to -249 have no member, and neither
            /// do -260 to -262 further down.
            /// </summary>
            SecurityRuleViolatedOnOwnerAccess = -264,
            SecurityRuleViolatedInSubFolders = -224,
            SecurityRuleViolatedInParentFolder = -225,
            SecurityRuleViolatedInTargetFolder = -226,
            ErrorRunningPlugin = -227,
            PluginDuplicateValue = -228,
            PluginMissingConrefBegin = -229,

            /// <summary>
            /// A run of four, -250 to -253, which the next groups continue through -259.
            /// </summary>
            InvalidReusableObjectReference = -250,
            ReuseNotOnLatestVersion = -251,
            LanguageNotAvailableUnderLatestVersionOfReusableObject = -252,
            NoReleasedSourceDocumentFound = -253,

            /// <summary>
            /// Values -254 to -257 follow straight on from the -253 above.
            /// </summary>
            SystemFieldCannotBeSet = -254,
            NotEnoughRights = -255,
            SuccessfullyLoggedOut = -256,
            InvalidConfigurationPart = -257,

            /// <summary>
            /// Not to be confused with NoError. ConvertToResourceId(-258) returns NoErrorNumber,
            /// while only 0 yields NoError. The group ends at -259, and then -260 to -262 are
            /// skipped.
            /// </summary>
            NoErrorNumber = -258,
            RegisterEvent = -259,

            /// <summary>
            /// Stands alone at -263, directly before the -264 and -265 members declared out of
            /// order above.
            /// </summary>
            TerminatedWithErrorsOrWarnings = -263,

            /// <summary>
            /// This run covers -270 to -280 with one hole: -276 is not assigned, so
            /// ConvertToResourceId(-276) throws while -275 and -277 convert. Numbers -266 to -269
            /// are unassigned as well.
            /// </summary>
            UpdateViolatedWorkflow = -270,
            CreateViolatedWorkflow = -271,
            TerminologyUpdateFailed = -272,
            InvalidStatusTransitionDueToCheckout = -273,
            OnlyPossibleOnSourceLanguage = -274,
            NotPossibleOnFrozenBaseline = -275,
            ReplaceAllLanguagesNotAllowed = -277,
            InvalidStatusForAction = -278,
            ObjectIsReleased = -279,
            InvalidObjectType = -280,

            /// <summary>
            /// Values -281 and -282 continue the sequence straight after -280.
            /// </summary>
            FreezeFailureMasterRefMissing = -281,
            ObjectUsedAsMasterRef = -282,

            /// <summary>
            /// The single-member groups from here to NotSupportedObjectType keep counting one by
            /// one, -283 through -288.
            /// </summary>
            LogicalIdTooLong = -283,

            TranslationMgmtFromLanguageMissing = -284,

            InboxConfModifiedByOtherUser = -285,

            BaselineNotReleased = -286,
            ReplaceLanguageNotAllowed = -287,

            NotSupportedObjectType = -288,

            /// <summary>
            /// First of the four-digit values. Nothing is assigned between -289 and -1019, so the
            /// conversion rejects that whole span.
            /// </summary>
            ConditionEvaluationError = -1020,
            ConditionParseError = -1021,

            /// <summary>
            /// A single member at -1100, with nothing else in -1000 to -1199 apart from the two
            /// members above.
            /// </summary>
            InvalidProductDefinition = -1100,

            /// <summary>
            /// A pair at -1200 and -1201.
            /// </summary>
            SchemaConfigurationError = -1200,
            SchemaValidationError = -1201,

            /// <summary>
            /// A pair at -1300 and -1301.
            /// </summary>
            InvalidInputParameters = -1300,
            NoProductDefintionSpecified = -1301,

            /// <summary>
            /// Four consecutive values, -1400 to -1403.
            /// </summary>
            InvalidConditionName = -1400,
            InvalidConditionValue = -1401,
            ConditionNameContainsInvalidChars = -1402,
            ConditionValueContainsInvalidChars = -1403,

            /// <summary>
            /// This run starts at -1501 rather than -1500, so -1500 itself is unassigned, and it
            /// continues without gaps to -1506.
            /// </summary>
            UnexpectedToken = -1501,
            MissingConditionName = -1502,
            MissingConditionValue = -1503,
            MissingOpenBracket = -1504,
            MissingCloseBracket = -1505,
            MissingOperator = -1506,

            /// <summary>
            /// The only member in the -1800s and the last value before the -2000s.
            /// </summary>
            InitializationFailure = -1800,


            // Publication Failures (2000 - 2999)
            NoVersionSelected = -2005,
            /// <summary>
            /// With NoVersionSelected = -2005 above, the group covers -2005 to -2018 without gaps.
            /// The comment above gives the band as positive, but the declared values are negative,
            /// and -2000 to -2004 are unassigned.
            /// </summary>
            ObjectMissing = -2006,
            ObjectNotReleased = -2007,
            InvalidAccordingToDTD = -2008,
            VariableNotResolved = -2009,
            ConrefNotResolved = -2010,
            HyperlinkTargetMissing = -2011,
            LinkTargetMissing = -2012,
            DuplicateVariableAssignmentInPublication = -2013,
            /// <summary>
            /// The values keep counting one by one from here to the -2018 member that ends the
            /// group.
            /// </summary>
            PublicationIsValidReleaseCandidate = -2014,
            PublicationIsDraft = -2015,
            PublicationContainsNoStatusReport = -2016,
            ResolutionUnavailable = -2017,
            DuplicateKeyDefinitionInPublication = -2018,

            // StatusReport Consistency Warnings (2020 - 2029)
            StatusReport = -2020,
            /// <summary>
            /// Together with StatusReport = -2020 above, five consecutive values, -2020 to -2024.
            /// Numbers -2019 and -2025 onward are unassigned.
            /// </summary>
            StatusReportSharedBaseline = -2021,
            StatusReportDifferentResolution = -2022,
            StatusReportDifferentLanguage = -2023,
            StatusReportCondionalFiltering = -2024,

            /// <summary>
            /// First of the five-digit values. This group starts at -23002, so -23001 has no
            /// member.
            /// </summary>
            StoreResultInvalidContext = -23002,
            StoreResultInvalidFile = -23003,
            StoreResultInvalidPubOutput = -23004,

            // Publish Result Plugin Report Errors
            PluginDetectedRejectReleaseCandidate = -24000,
            /// <summary>
            /// With PluginDetectedRejectReleaseCandidate = -24000 above, this group runs from
            /// -24000 to -24004.
            /// </summary>
            PluginDetectedUserCancel = -24001,
            CannotLocatePublishResultFile = -24002,
            FileNameTooLong = -24003,
            FilePathTooLong = -24004,

            // INT error numbers start at -100001
            // internal errors for development purposes
            InternalError = -100001,
            /// <summary>
            /// Paired with InternalError = -100001 above. These are the first six-digit values, and
            /// every member below keeps six digits.
            /// </summary>
            InternalWarning = -100002,

            // Configuration parameters (-101001 to -101999)
            ConfigurationInvalidCombination = -101001,
            /// <summary>
            /// With -101001 above, the configuration group runs without gaps to -101010.
            /// </summary>
            ConfigurationRequiredParameterNotFound = -101002,
            ConfigurationRegistryCannotReadApplicationNameKey = -101003,
            ConfigurationResourceDirectoryDoesNotExist = -101004,
            ConfigurationResourceFileDoesNotExist = -101005,
            ConfigurationRequiredParameterValueNotCorrect = -101006,
            DatabaseConfigurationInvalidColumn = -101007,
            InvalidDatabaseConfiguration = -101008,
            NotSupported = -101009,
            ConfigFieldDefinitionNotFoundFailure = -101010,

            // Document management errors (-102001 to -102999)
            InvalidObject = -102001,
            /// <summary>
            /// Values run from -102001 to -102016. The next member is -102020, leaving -102017 to
            /// -102019 unassigned.
            /// </summary>
            MissingCardTypeDefinition = -102002,
            ObjectNotInitialized = -102003,
            ObjectAlreadyInitialized = -102004,
            InvalidValueLevelCard = -102005,
            MissingValueLevelCard = -102006,
            NotEnoughValuesLevelCard = -102007,
            TooManyValuesLevelCard = -102008,
            ObjectIsReadOnly = -102009,
            ObjectTooLong = -102010,
            InvalidFilterValueForLov = -102011,
            InvalidFilterValue = -102012,
            InvalidOperatorForFieldType = -102013,
            InvalidNumberOfFilterValuesForOperator = -102014,
            FilterQuerySyntaxError = -102015,
            PopulatingAnUpdatedFieldValue = -102016,

            /// <summary>
            /// Four consecutive values, -102020 to -102023.
            /// </summary>
            InvalidTableFilterValue = -102020,
            InvalidOperatorForColumnType = -102021,
            InvalidNumberOfTableFilterValuesForOperator = -102022,
            TableFilterQuerySyntaxError = -102023,

            /// <summary>
            /// These two names are used as they stand. Their values are -102030 and -102033, and
            /// -102031 and -102032 are not assigned.
            /// </summary>
            ConstraintsCI_FK_CARD = -102030,
            ConstraintsFI_FK_CARD_FIELD = -102033,

            // Sharing
            NoRegisteredCrawlerFound = -103001,
            /// <summary>
            /// Together with -103001 above, the only two values in the -103xxx block.
            /// </summary>
            ObjectNotMarkedForDeletion = -103002,

            // Metadata errors (-104001 to -104999)
            InvalidInformationForType = -104001,
            /// <summary>
            /// Counting -104001 above, four consecutive values, -104001 to -104004.
            /// </summary>
            InvalidCardIdForType = -104002,
            InvalidFieldForType = -104003,
            LovValueUsedOnConfigurationXml = -104004,

            // Metadata errors (-105001 to -105999)
            InvalidParameter = -105001,
            /// <summary>
            /// With -105001 above, the block runs without gaps to -105010.
            /// </summary>
            SchemaValidationFailure = -105002,
            InvalidParameterCombination = -105003,
            MissingXmlElement = -105004,
            MissingXmlAttribute = -105005,
            InvalidValueTypeForFieldType = -105006,
            FieldAlreadySpecified = -105007,
            PreferenceSetAlreadySpecified = -105008,
            PreferenceItemAlreadySpecified = -105009,
            InvalidCombination = -105010,

            // Action errors (-106001 to -106999)
            ObjectHasBeenReplaced = -106001,
            /// <summary>
            /// With -106001 above, the values run one by one to -106016.
            /// </summary>
            UserCannotCreateObject = -106002,
            BaselineStillInUse = -106003,
            CannotMoveBaseFolder = -106004,
            MissingReadAccessOnSourceFolder = -106005,
            MissingWriteAccessOnSourceFolder = -106006,
            CannotCreateContentFolderInFavorites = -106007,
            CannotMoveFolderToFavorites = -106008,
            CannotDeleteEvent = -106009,
            NoWriteAccessOnSystemObject = -106010,
            InvalidCurrentMetadata = -106011,
            InvalidCurrentFolder = -106012,
            MissingMetadataBinding = -106013,
            MetadataBindingHandlerInitializationFailure = -106014,
            MetadataBindingHandlerExecutionFailure = -106015,
            MetadataBindingHandlerDisposalFailure = -106016,
            /// <summary>
            /// The sequence resumes at -106020 after skipping -106017 to -106019.
            /// </summary>
            TargetXmlFileHandlerInitializationFailure = -106020,
            TargetXmlFileHandlerExecutionFailure = -106021,
            TargetXmlFileHandlerDisposalFailure = -106022,
            /// <summary>
            /// These values continue without gaps from -106023 to -106031, the last member of the
            /// -106xxx block.
            /// </summary>
            LeaseNotAvailable = -106023,
            PublicationNotDeployed = -106024,
            CannotDeleteAnnotationWithReplies = -106025,
            FeatureNotEnabled = -106026,
            NotEnoughPrivileges = -106027,
            InvalidUserForAction = -106028,
            ObjectInReleasedPublication = -106029,
            ObjectIsNotReleased = -106030,
            PublicationInUse = -106031,

            // 2.0 API errors (-107001 to -107999)
            API20FirstError = -107001,

            // Action errors (-108001 to -108999)
            ActionProtectedField = -108001,

            // Search parameters (-109001 to -109999)
            InvalidSolrConnection = -109001,
            /// <summary>
            /// Together with -109001 above, the first three values run from -109001 to -109003.
            /// </summary>
            BadSolrLuceneRequest = -109002,
            NoWebResponse = -109003,
            /// <summary>
            /// The values jump from -109003 to -109010, so -109004 to -109009 are rejected by the
            /// conversion.
            /// </summary>
            InvalidSearchSyntax = -109010,
            InvalidSearchOperatorForFilterField = -109011,

            // Plugin errors (-110001 to -110999)
            PluginHostFailure = -110001,
            /// <summary>
            /// With -110001 above, four consecutive values, -110001 to -110004.
            /// </summary>
            PluginInitializationFailure = -110002,
            PluginExecutionFailure = -110003,
            PluginDisposalFailure = -110004,

            /// <summary>
            /// A separate thousand block, -111001 to -111003, declared under the plugin group
            /// without a header of its own.
            /// </summary>
            PluginConnectionToExternalSystemFailure = -111001,
            PluginIntegrationWithExternalSystemFailure = -111002,
            ProcessingXmlFailure = -111003,

            //Background task errors (-115001 to -115999)
            TaskExecutionTimeOut = -115001,
            /// <summary>
            /// With -115001 above, five consecutive values, -115001 to -115005.
            /// </summary>
            TaskExecutionForceStopped = -115002,
            TaskLeaseExpired = -115003,
            BackgroundTaskHandlerInitializationFailure = -115004,
            BackgroundTaskHandlerDisposalFailure = -115005,

            // Review Workspace errors (-120000 until -120999)
            ReviewEndDateExpired = -120000,
            /// <summary>
            /// The values in this block are sparse. After -120000 come -120003, -120004, -120008,
            /// -120009 and -120010, so -120001, -120002 and -120005 to -120007 are unassigned.
            /// </summary>
            ThumbnailCreationFailed = -120003,
            LanguageResolutionNotAvailable = -120004,
            PublicationOutputFileMissing = -120008,
            ConfirmationPasswordInvalid = -120009,
            InvalidOldPassword = -120010,
            /// <summary>
            /// After skipping -120011 to -120013, the block resumes here and runs without gaps from
            /// -120014 to -120020.
            /// </summary>
            LanguageObjectNotFound = -120014,
            VersionObjectNotFound = -120015,
            MissingDefaultLanguage = -120016,
            LanguageObjectNotFoundInAnyVersion = -120017,
            LanguageObjectNotFoundInVersion = -120018,
            VersionObjectNotFoundInObject = -120019,
            LanguageOrResolutionNotFoundInVersion = -120020,

            // Dalvovia.form errors (-121000 until -121999)
            InvalidFileNameFormat = -121001,
            /// <summary>
            /// Counting -121001 above, five consecutive values, -121001 to -121005. Nothing uses
            /// -121000.
            /// </summary>
            MissingEDTForFile = -121002,
            IncompleteForm = -121003,
            ShowFormIsRequired = -121004,
            CopyPublicationOutputFailed = -121005,

            // Dalvovia.connect errors (-125000 until -125999)
            UrlConnectTimeOut = -125001,
            /// <summary>
            /// With UrlConnectTimeOut = -125001 above, the only two values in this band.
            /// </summary>
            UrlConnectTimeOutAfterSeconds = -125002,

            // Dalvovia.form dynamic inputs errors (-140000 until -140999)
            LoadingMetadataConfigurationFailed = -140000,
            /// <summary>
            /// With -140000 above, ten consecutive values from -140000 to -140009, the most
            /// negative member of the enum.
            /// </summary>
            ResolvingReferenceFailed = -140001,
            FormDefinitionNotFound = -140002,
            LoadingFormDefinitionFailed = -140003,
            ResolvingVariableFailed = -140004,
            ResolvingFormMetadataFailed = -140005,
            LoadingListDefinitionFailed = -140006,
            ListDefinitionNotFound = -140007,
            ResolvingListMetadataFailed = -140008,
            /// <summary>
            /// This is the final member and carries no trailing comma, so anything added after it
            /// needs one. A new member without an explicit value would take -140008, the value of
            /// ResolvingListMetadataFailed, and the two would then share that number. A new member
            /// also needs its own entry in the dictionary, or ConvertToResourceId will throw for
            /// it.
            /// </summary>
            ResolvingMetadataFailed = -140009
     }
    }
}
