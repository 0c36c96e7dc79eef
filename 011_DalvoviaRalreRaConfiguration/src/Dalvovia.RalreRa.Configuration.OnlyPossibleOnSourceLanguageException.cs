using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Only possible on source language exception defined as ExceptionConstants.ResourceIds.OnlyPossibleOnSourceLanguage
    /// </summary>
    internal class OnlyPossibleOnSourceLanguageException : ConfigurationException
    {
        /// <summary>
        /// Only possible on source language exception.
        /// </summary>
        public OnlyPossibleOnSourceLanguageException() : base(ExceptionConstants.ResourceIds.OnlyPossibleOnSourceLanguage)
        {
            // The wording names a rule about translated objects while the type name speaks of the
            // source language; both constructors carry this same text.
            base.BaseDescription = "Moving a translated object from a released status to a draft status is not possible.";
        }

        /// <summary>
        /// Only possible on source language exception with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        public OnlyPossibleOnSourceLanguageException(System.Exception innerException) : base(ExceptionConstants.ResourceIds.OnlyPossibleOnSourceLanguage, innerException)
        {
            // Keep identical to the parameterless constructor.
            base.BaseDescription = "Moving a translated object from a released status to a draft status is not possible.";
        }

    }
}
