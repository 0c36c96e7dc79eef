namespace Dalvovia.Utilities.ChangeTracker
{
    /// <summary>
    /// All supported text compare options
    /// </summary>
    public enum TextCompareOptions
    {
        /// <summary>
        /// No options
        /// </summary>
        Default = 0,
        /// <summary>
        /// Trim the text
        /// </summary>
        TrimSpace = 1,
        /// <summary>
        /// Ignore case while comparing
        /// </summary>
        IgnoreCase = 2,
        /// <summary>
        /// Ignore all spaces while comparing
        /// </summary>
        IgnoreSpace = 4,
    };
}
