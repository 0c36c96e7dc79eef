using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Invalid status for action exception defined as ExceptionConstants.ResourceIds.InvalidStatusForAction
    /// </summary>
    internal class InvalidStatusForActionException : ConfigurationException
    {
        /// <summary>
        /// Invalid status for action exception.
        /// </summary>
        public InvalidStatusForActionException() : base(ExceptionConstants.ResourceIds.InvalidStatusForAction)
        {
            // Fixed text; the blocking status is not included.
            base.BaseDescription = "The status of this object prevents to complete this operation.";
        }

        /// <summary>
        /// Invalid status for action exception with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        public InvalidStatusForActionException(System.Exception innerException) : base(ExceptionConstants.ResourceIds.InvalidStatusForAction, innerException)
        {
            // Same text as the parameterless constructor.
            base.BaseDescription = "The status of this object prevents to complete this operation.";
        }

    }
}
