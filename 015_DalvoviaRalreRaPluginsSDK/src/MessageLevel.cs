namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Level of a message.
    /// </summary>
    public enum MessageLevel
    {
        /// <summary>
        /// Error is 0, the default value of MessageLevel.
        /// </summary>
        Error = 0,
        Warning = 1
    }
}
