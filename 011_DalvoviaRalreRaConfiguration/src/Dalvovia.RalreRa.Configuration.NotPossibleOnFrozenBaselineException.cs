using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Not possible on frozen baseline exception defined as ExceptionConstants.ResourceIds.NotPossibleOnFrozenBaseline
    /// </summary>
    internal class NotPossibleOnFrozenBaselineException : ConfigurationException
    {
        /// <summary>
        /// Not possible on frozen baseline exception.
        /// </summary>
        public NotPossibleOnFrozenBaselineException() : base(ExceptionConstants.ResourceIds.NotPossibleOnFrozenBaseline)
        {
            // No placeholders, so the message does not name the object or the Baseline involved.
            base.BaseDescription = "The object cannot be moved to the new status because it is part of a frozen Baseline.";
        }

        /// <summary>
        /// Not possible on frozen baseline exception with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        public NotPossibleOnFrozenBaselineException(System.Exception innerException) : base(ExceptionConstants.ResourceIds.NotPossibleOnFrozenBaseline, innerException)
        {
            // Same fixed text as the constructor above.
            base.BaseDescription = "The object cannot be moved to the new status because it is part of a frozen Baseline.";
        }

    }
}
