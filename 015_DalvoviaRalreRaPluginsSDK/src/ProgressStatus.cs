namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Status of an event's progress.
    /// </summary>
    public enum ProgressStatus
    {
        /// <summary>
        /// Busy is 0, so an unset status reads as Busy.
        /// </summary>
        Busy = 0,
        Success = 1,
        Warning = 2,
        Failed = 3,
        Calculate = 4,
        NotStarted = 5,
        Aborted = 6
    }
}
