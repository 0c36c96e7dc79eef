namespace Dalvovia.RalreRa.Components
{
    /// <summary>
    /// Names shared by the system cards (users, user groups, user roles).
    /// </summary>
    public static class CardTypeDictionary
    {
        /// <summary>
        /// The object names used in messages.
        /// </summary>
        public static class CardName
        {
            public const string User = "user";
            public const string UserGroup = "usergroup";
            public const string UserRole = "userrole";
        }

        /// <summary>
        /// The list name parts the value elements of the system cards start with, after the "V".
        /// </summary>
        public static class LovName
        {
            public const string User = "USER";
            public const string UserGroup = "USERGROUP";
            public const string UserRole = "USERROLE";
        }

        public static class FieldId
        {
            /// <summary>
            /// Whether the object is still in use.
            /// </summary>
            public const string ObjectActive = "FISHOBJECTACTIVE";
        }
    }
}
