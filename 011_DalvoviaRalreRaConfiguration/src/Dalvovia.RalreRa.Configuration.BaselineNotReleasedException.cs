using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Baseline not released exception defined as ExceptionConstants.ResourceIds.BaselineNotReleased
    /// </summary>
    internal class BaselineNotReleasedException : ConfigurationException
    {
        /// <summary>
        /// Baseline not released exception.
        /// </summary>
        public BaselineNotReleasedException() : base(ExceptionConstants.ResourceIds.BaselineNotReleased)
        {
            // The text speaks of "frozen" while the type name says "released"; both constructors
            // use this wording.
            base.BaseDescription = "The Baseline is not frozen.";
        }

        /// <summary>
        /// Baseline not released exception with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        public BaselineNotReleasedException(System.Exception innerException) : base(ExceptionConstants.ResourceIds.BaselineNotReleased, innerException)
        {
            // Same text as the constructor above.
            base.BaseDescription = "The Baseline is not frozen.";
        }

    }
}
