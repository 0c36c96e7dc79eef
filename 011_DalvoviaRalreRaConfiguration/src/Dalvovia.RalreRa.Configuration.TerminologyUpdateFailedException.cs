using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Terminology update failed exception defined as ExceptionConstants.ResourceIds.TerminologyUpdateFailed
    /// </summary>
    internal class TerminologyUpdateFailedException : ConfigurationException
    {
        /// <summary>
        /// Terminology update failed exception.
        /// </summary>
        public TerminologyUpdateFailedException() : base(ExceptionConstants.ResourceIds.TerminologyUpdateFailed)
        {
            // Fixed text with no placeholders; the version concerned is not reported.
            base.BaseDescription = "The terminology update can only be performed on the highest version in the branch.";
        }

        /// <summary>
        /// Terminology update failed exception with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        public TerminologyUpdateFailedException(System.Exception innerException) : base(ExceptionConstants.ResourceIds.TerminologyUpdateFailed, innerException)
        {
            // Same text as the constructor above; both must change together.
            base.BaseDescription = "The terminology update can only be performed on the highest version in the branch.";
        }

    }
}
