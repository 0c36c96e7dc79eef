namespace Dalvovia.RalreRa.Plugins.Common
{
    /// <summary>
    /// Names and defaults of the plugin configuration parameters read by the common helpers.
    /// </summary>
    public static class Constants
    {
        public const string PublishMaxDegreeOfParallelismParameterName = "MaxDegreeOfParallelism";
        /// <summary>
        /// Used when the parameter is not configured: one item at a time.
        /// </summary>
        public const int PublishDefaultMaxDegreeOfParallelism = 1;
        public const string SkipPersistFixedAttributesListParameterName = "SkipPersistFixedAttributesList";
    }
}
