namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Type of the data attached to an event detail.
    /// </summary>
    public enum EventDataType
    {
        None = 0,
        String = 1,
        List = 2,
        Xml = 3,
        /// <summary>
        /// Values are not contiguous, so do not treat the enum as a dense range.
        /// </summary>
        SendEventData = 10,
        LogObject = 20,
        StatusReport = 21,
        CommandOutput = 30,
        DITAOTLogFile = 31,
        TechnicalInformation = 40,
        Other = 99
    }
}
