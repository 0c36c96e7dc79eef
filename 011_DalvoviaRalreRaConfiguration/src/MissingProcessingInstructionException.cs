/*
 * Defines the internal ConfigurationException for a processing instruction that is missing or
 * lacks a required part. The "object" parameter names the part that was not found.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The processing-instruction contains no {0} or is missing.
    /// </summary>
    internal class MissingProcessingInstructionException : ConfigurationException
    {
        public MissingProcessingInstructionException(string objectParameter)
            : base(ExceptionConstants.ResourceIds.MissingProcessingInstruction)
        {
            // {object} fills the slot after "contains no", so callers pass the name of the missing
            // item, not the whole instruction.
            BaseDescription = "The processing-instruction contains no {object} or is missing.";
            SetParameter("object", objectParameter);

        }

        /// <summary>
        /// Same single parameter, with the causing exception passed first.
        /// </summary>
        public MissingProcessingInstructionException(Exception innerException, string objectParameter)
            : base(ExceptionConstants.ResourceIds.MissingProcessingInstruction, innerException)
        {
            BaseDescription = "The processing-instruction contains no {object} or is missing.";
            SetParameter("object", objectParameter);

        }
    }
}
