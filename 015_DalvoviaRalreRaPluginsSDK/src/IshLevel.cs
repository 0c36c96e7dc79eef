namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Level of a metadata field.
    /// </summary>
    public enum IshLevel
    {
        /// <summary>
        /// A field name is resolved together with its level.
        /// </summary>
        None = 0,
        Logical = 1,
        Version = 2,
        Language = 3,
        Annotation = 4,
        Reply = 5,
        Project = 6,
        Application = 7,
        ManualError = 8,
        Validation = 9
    }
}
