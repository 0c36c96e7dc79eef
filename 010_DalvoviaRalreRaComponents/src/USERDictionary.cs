namespace Dalvovia.RalreRa.Components
{
    /// <summary>
    /// Field names of the user card.
    /// </summary>
    public static class USERDictionary
    {
        public static class FieldId
        {
            /// <summary>
            /// The login name as value of the USERNAME list.
            /// </summary>
            public const string LovUserName = "USERNAME";
            /// <summary>
            /// The login name as text.
            /// </summary>
            public const string Name = "NAME";
            public const string UserDisabled = "FISHUSERDISABLED";
            public const string Locked = "FISHLOCKED";
            public const string LockedSince = "FISHLOCKEDSINCE";
            public const string FailedLoginAttempts = "FISHFAILEDATTEMPTS";
            public const string ExternalId = "FISHEXTERNALID";
            public const string FavoritesRootFolder = "FISHFAVORITES";
            public const string Password = "PASSWORD";
            public const string PasswordSalt = "FISHPASSWORDSALT";
            public const string PasswordHistory = "FISHPASSWORDHISTORY";
            public const string PasswordModifiedOn = "FISHPASSWORDMODIFIEDON";
            /// <summary>
            /// The user group cards the user belongs to.
            /// </summary>
            public const string CardGroup = "FISHUSERGROUPS";
            /// <summary>
            /// The direct user groups, as values of the DUSERGROUP list.
            /// </summary>
            public const string UserGroup = "FUSERGROUP";
        }
    }
}
