namespace Dalvovia.Utilities.Names.Operators
{
    /// <summary>
    /// As TridionDocs and underlying SOLR already have existing enumerations they are continued here as constants
    /// </summary>
    public static class MetadataFilterOperators
    {
        /// <summary>
        /// Between, in, notin, like, cilike, empty and notempty appear only here. The six
        /// comparison values are shared with FullTextSearchOperators, so one string may suit either
        /// set.
        /// </summary>
        public const string Equal = "equal";
        public const string NotEqual = "notequal";
        public const string LessThan = "lessthan";
        public const string GreaterThan = "greaterthan";
        public const string LessThanOrEqual = "lessthanorequal";
        public const string GreaterThanOrEqual = "greaterthanorequal";
        public const string Between = "between";
        public const string In = "in";
        public const string NotIn = "notin";
        public const string Like = "like";
        public const string CiLike = "cilike";
        public const string Empty = "empty";
        public const string NotEmpty = "notempty";
    }
}
