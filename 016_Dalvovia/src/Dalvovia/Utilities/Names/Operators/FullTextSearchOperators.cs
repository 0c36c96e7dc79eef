namespace Dalvovia.Utilities.Names.Operators
{
    /// <summary>
    /// As TridionDocs and underlying SOLR already have existing enumerations they are continued here as constants
    /// </summary>
    public static class FullTextSearchOperators
    {
        /// <summary>
        /// The six comparison values equal those in MetadataFilterOperators. Contains and
        /// notcontains appear only here.
        /// </summary>
        public const string Equal = "equal";
        public const string NotEqual = "notequal";
        public const string LessThan = "lessthan";
        public const string GreaterThan = "greaterthan";
        public const string LessThanOrEqual = "lessthanorequal";
        public const string GreaterThanOrEqual = "greaterthanorequal";
        public const string Contains = "contains";
        public const string NotContains = "notcontains";
    }
}
