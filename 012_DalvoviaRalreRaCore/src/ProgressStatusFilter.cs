/*
 * Bit flags meant to be combined; All sets all four bits, giving the value 15.
 */
using System;

namespace Dalvovia.RalreRa.Core
{
    [FlagsAttribute]
    public enum ProgressStatusFilter
    {
        Busy = 1,
        Success = 2,
        Warning = 4,
        Failed = 8,
        All = Busy | Success | Warning | Failed,
    }
}
