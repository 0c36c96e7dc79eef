using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// No error number exception defined as ExceptionConstants.ResourceIds.NoErrorNumber
    /// </summary>
    internal class NoErrorNumberException : ConfigurationException
    {
        /// <summary>
        /// No error number exception.
        /// </summary>
        public NoErrorNumberException() : base(ExceptionConstants.ResourceIds.NoErrorNumber)
        {
            // No parameters are set because the template has no placeholders; adding one would
            // also need a SetParameter call in both constructors.
            base.BaseDescription = "An error was raised, but no error number was available.";
        }

        /// <summary>
        /// No error number exception with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        public NoErrorNumberException(System.Exception innerException) : base(ExceptionConstants.ResourceIds.NoErrorNumber, innerException)
        {
            // Must stay the same text as the parameterless constructor, as both report the same
            // resource identifier.
            base.BaseDescription = "An error was raised, but no error number was available.";
        }

    }
}
