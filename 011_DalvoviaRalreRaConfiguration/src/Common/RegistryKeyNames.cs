/*
 * Holds, as const strings, the names under which settings are looked up. The settings cover
 * directories, authentication and password policy, mail sending, connection and database timing,
 * object locking and credentials. Each constant is a name and never a setting's value;
 * CdoSendPassword, for example, is just the text "CdoSendPassword". Because the members are const,
 * their text is copied into calling assemblies at compile time, so a renamed setting needs those
 * callers rebuilt.
 */
namespace Dalvovia.RalreRa.Configuration.Common {
	///<summary>
	/// Registry key names.
	///</summary>
	public static class RegistryKeyNames
	{
        /// <summary>
        /// AppDir, DataDir and ResourceDir are bare names with no prefix, spelled exactly as the
        /// member names end.
        /// </summary>
        public const string RegistryKeyNameAppDir = "AppDir";
        /// <summary>
        /// Some settings carry the DALVOVIA_RALRERA_ prefix and others are bare names, so a
        /// lookup cannot add or remove the prefix uniformly.
        /// </summary>
        public const string RegistryKeyNameAuthenticationContextTimeOut = "DALVOVIA_RALRERA_ContextTimeOut";
        /// <summary>
        /// The authentication and password-policy names all start with Auth and carry no
        /// DALVOVIA_RALRERA_ prefix.
        /// </summary>
        public const string RegistryKeyNameAuthExemptAccountList = "AuthExemptAccountList";
        public const string RegistryKeyNameAuthMaximumPasswordAge = "AuthMaximumPasswordAge";
        public const string RegistryKeyNameAuthMinimumPasswordLength = "AuthMinimumPasswordLength";
        public const string RegistryKeyNameAuthPasswordComplexityPattern = "AuthPasswordComplexityPattern";
        public const string RegistryKeyNameAuthPasswordHistory = "AuthPasswordHistory";
        public const string RegistryKeyNameAuthTriesBeforeLockout = "AuthTriesBeforeLockout";
        /// <summary>
        /// The mail settings share the Cdo prefix, and two of them differ only in letter case:
        /// CdoSMTPServer against the longer CdoSMTPServerPort and CdoSMTPAccountName.
        /// </summary>
        public const string RegistryKeyNameCdoSendEmailAddress = "CdoSendEmailAddress";
        public const string RegistryKeyNameCdoSendPassword = "CdoSendPassword";
        public const string RegistryKeyNameCdoSendUserName = "CdoSendUserName";
        public const string RegistryKeyNameCdoSMTPAccountName = "CdoSMTPAccountName";
        public const string RegistryKeyNameCdoSMTPServerPort = "CdoSMTPServerPort";
        public const string RegistryKeyNameCdoSMTPServer = "CdoSMTPServer";
        public const string RegistryKeyNameComponentName = "ComponentName";
        public const string RegistryKeyNameConnect = "Connect";
        /// <summary>
        /// Connection retry settings use the upper-case DALVOVIA_RALRERA_ prefix, unlike the bare
        /// Connect name just above.
        /// </summary>
        public const string RegistryKeyNameConnectionLoopSleepTime = "DALVOVIA_RALRERA_ConnectionLoopSleepTime";
        public const string RegistryKeyNameConnectionRetries = "DALVOVIA_RALRERA_ConnectionRetries";
        public const string RegistryKeyNameDatabaseCommandTimeOut = "DALVOVIA_RALRERA_DatabaseCommandTimeOut";
        public const string RegistryKeyNameDataDir = "DataDir";
        public const string RegistryKeyNameDatabaseLockTimeOut = "DALVOVIA_RALRERA_DatabaseLockTimeOut";
        /// <summary>
        /// DURATIONTRANSACTIONABORT and the prefixed DALVOVIA_RALRERA_TransactionTimeOut are
        /// separate names, and each one looks up its own setting.
        /// </summary>
        public const string RegistryKeyNameDURATIONTRANSACTIONABORT = "DURATIONTRANSACTIONABORT";
        /// <summary>
        /// This name and the PublicationOutputDelete one further down differ only in the middle
        /// part, and both end in _DenyExpandedLogicalObjectDelete.
        /// </summary>
        public const string RegistryKeyNameDocumentObjDeleteDenyExpandedLogicalObjectDelete = "DALVOVIA_RALRERA_DocumentObjDelete_DenyExpandedLogicalObjectDelete";
        /// <summary>
        /// The member is named EventLevel, but the name it holds is EventAppLevel.
        /// </summary>
        public const string RegistryKeyNameEventLevel = "EventAppLevel";
        /// <summary>
        /// The stored name abbreviates Maximum to Max, so a search for the full word finds only the
        /// member name.
        /// </summary>
        public const string RegistryKeyNameMaximumLongTextSegmentSize = "DALVOVIA_RALRERA_MaxLongTextSegmentSize";
        /// <summary>
        /// The retry count and the wait-time minimum and maximum are three separate names. Nothing
        /// here ties the minimum to be below the maximum.
        /// </summary>
        public const string RegistryKeyNameObjectLockRetries = "DALVOVIA_RALRERA_ObjectLockRetries";
        public const string RegistryKeyNameObjectLockWaitTimeMax = "DALVOVIA_RALRERA_ObjectLockWaitTimeMax";
        public const string RegistryKeyNameObjectLockWaitTimeMin = "DALVOVIA_RALRERA_ObjectLockWaitTimeMin";
        /// <summary>
        /// This value uses a mixed-case prefix, unlike the DALVOVIA_RALRERA_ names around it.
        /// Keep the casing as shown when comparing it against names that are case sensitive.
        /// </summary>
        public const string RegistryKeyNameObjectLockWaitTimeQuery = "Dalvovia_RalreRa_ObjectLockWaitTimeQuery";
        /// <summary>
        /// Password and PassWordFor are different strings, but a case-insensitive
        /// StartsWith("Password") check matches both.
        /// </summary>
        public const string RegistryKeyNamePassWordFor = "PassWordFor";
        public const string RegistryKeyNamePassword = "Password";
        public const string RegistryKeyNamePublicationOutputDeleteDenyExpandedLogicalObjectDelete = "DALVOVIA_RALRERA_PublicationOutputDelete_DenyExpandedLogicalObjectDelete";
        public const string RegistryKeyNameQueuePath = "QueuePath";
        public const string RegistryKeyNameResourceDir = "ResourceDir";
        public const string RegistryKeyNameTransactionTimeOut = "DALVOVIA_RALRERA_TransactionTimeOut";
        public const string RegistryKeyNameUser = "User";
        public const string RegistryKeyNameXMLCatalogFile = "XMLCatalogFile";
    }
}
