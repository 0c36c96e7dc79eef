namespace Dalvovia.RalreRa.API.Enumerations.API25
{
    /// <summary>
    /// Status of the publishing process and its sub process arms. Commonly used as argument for OperationProgressEventArgs.
    /// </summary>
    /// <seealso cref="ProgressStatusFilter"></seealso>
    public enum ProgressStatus
    {
        /// <summary>
        /// Process might take longer and the OperationProgress.PercentageDone and ProgressStatus.Busy indirectly show whether it's still running.
        /// The estimated duration of the operation could be returned as OperationProgress.RelativeTimeRemaining.
        /// </summary>
        Busy = 0,
        /// <summary>
        /// Process or sub process completed without issues.
        /// </summary>
        Success,
        /// <summary>
        /// Process or sub process completed, but not all went well and problems were encountered. For example some tables broke the layout set in the specifc output format.
        /// </summary>
        Warning,
        /// <summary>
        /// Process or sub process completed, but process failed to completion and an error was experienced. For example not enough disk space to create PDF.
        /// </summary>
        Failed,
        /// <summary>
        /// Only used by process, not by sub process. Process is in state where its still busy gauting the list of data to process. Not yet adding thinks into the queue.
        /// </summary>
        Calculate,
    }
}
