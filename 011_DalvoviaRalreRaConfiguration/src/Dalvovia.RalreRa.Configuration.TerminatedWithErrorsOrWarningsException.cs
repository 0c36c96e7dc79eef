using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Terminated with errors or warnings exception defined as ExceptionConstants.ResourceIds.TerminatedWithErrorsOrWarnings
    /// </summary>
    internal class TerminatedWithErrorsOrWarningsException : ConfigurationException
    {
        /// <summary>
        /// Terminated with errors or warnings exception.
        /// </summary>
        public TerminatedWithErrorsOrWarningsException() : base(ExceptionConstants.ResourceIds.TerminatedWithErrorsOrWarnings)
        {
            // This template has no placeholders, so nothing identifies which errors or warnings
            // were logged; callers must look in the log.
            base.BaseDescription = "The action is completed but errors or warnings are logged...";
        }

        /// <summary>
        /// Terminated with errors or warnings exception with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        public TerminatedWithErrorsOrWarningsException(System.Exception innerException) : base(ExceptionConstants.ResourceIds.TerminatedWithErrorsOrWarnings, innerException)
        {
            // Identical text to the parameterless constructor; change both if the wording changes.
            base.BaseDescription = "The action is completed but errors or warnings are logged...";
        }

    }
}
