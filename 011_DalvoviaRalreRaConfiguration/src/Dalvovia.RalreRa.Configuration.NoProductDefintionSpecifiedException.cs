using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// No product definition specified exception defined as Exceptions.NoProductDefintionSpecified
    /// </summary>
    internal class NoProductDefintionSpecifiedException : ConfigurationException
    {
        /// <summary>
        /// No product definition specified exception.
        /// </summary>
        public NoProductDefintionSpecifiedException() : base(ExceptionConstants.ResourceIds.NoProductDefintionSpecified)
        {
            // Fixed text with no placeholders.
            base.BaseDescription = "No product definition specified to evaluate conditions.";
        }

        /// <summary>
        /// No product definition specified exception with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        public NoProductDefintionSpecifiedException(System.Exception innerException) : base(ExceptionConstants.ResourceIds.NoProductDefintionSpecified, innerException)
        {
            // Same text as the parameterless constructor.
            base.BaseDescription = "No product definition specified to evaluate conditions.";
        }
    }
}
