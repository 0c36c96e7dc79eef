namespace Dalvovia.RalreRa.Components
{
    /// <summary>
    /// Names of lists, values and lookup attributes used with the system cards.
    /// </summary>
    public static class CatalogDictionary
    {
        /// <summary>
        /// The list definitions holding the names of the system cards.
        /// </summary>
        public static class ObjectName
        {
            public const string UserName = "USERNAME";
            public const string UserGroup = "DUSERGROUP";
        }

        /// <summary>
        /// The names of the lookup parameters shown in messages: a card id or an element.
        /// </summary>
        public static class Attribute
        {
            public const string TridionRef = "c";
            public const string ExternalRef = "ce";
            public const string Element = "ce";
        }

        public static class FieldValue
        {
            public const string True = "TRUE";
        }
    }
}
