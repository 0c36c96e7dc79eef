using System;

namespace Dalvovia.RalreRa.API.Enumerations.API25
{
    /// <summary>
    /// Bitmask version of ProgressStatus, used for filtering in GetProcessProgressDetails.
    /// </summary>
    /// <seealso cref="ProgressStatus"></seealso>
    [Flags]
    public enum ProgressStatusFilter
    {
        /// <summary>
        /// Include processes with status Busy when ProgressStatus >= Busy.
        /// </summary>
        Busy = 1,
        /// <summary>
        /// Include processes with status Success when ProgressStatus >= Successful.
        /// </summary>
        Success = 2,
        /// <summary>
        /// Include processes with status Warning when ProgressStatus >= Warning.
        /// </summary>
        Warning = 4,
        /// <summary>
        /// Include processes with status Failed when ProgressStatus >= Failed.
        /// </summary>
        Failed = 8,
        /// <summary>
        /// Include processes regardless of Busy, Successful, Warning and Failed.
        /// </summary>
        All = 15,
    }
}
