namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Status of an event detail.
    /// </summary>
    public enum DetailStatus
    {
        /// <summary>
        /// Values are explicit, so they must stay stable for stored or exchanged data.
        /// </summary>
        Success = 0,
        Warning = 1,
        Failed = 2,
        None = 3,
        Error = 4
    }
}
