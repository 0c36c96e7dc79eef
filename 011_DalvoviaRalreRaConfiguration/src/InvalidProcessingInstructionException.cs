/*
 * Defines the internal ConfigurationException for a processing instruction that holds invalid
 * information. It stores the offending part and its value as the parameters "object" and "value".
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The processing-instruction contains invalid information: {0} {1}.
    /// </summary>
    internal class InvalidProcessingInstructionException : ConfigurationException
    {
        public InvalidProcessingInstructionException(string objectParameter, string valueParameter)
            : base(ExceptionConstants.ResourceIds.InvalidProcessingInstruction)
        {
            // {object} and {value} sit side by side, separated only by a space and ended by a full
            // stop. Callers should pass the item name and its bad value without their own trailing
            // punctuation.
            BaseDescription = "The processing-instruction contains invalid information: {object} {value}.";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);

        }

        /// <summary>
        /// Puts the inner exception before the object and value strings and sets the same two keys
        /// as the first constructor.
        /// </summary>
        public InvalidProcessingInstructionException(Exception innerException, string objectParameter, string valueParameter)
            : base(ExceptionConstants.ResourceIds.InvalidProcessingInstruction, innerException)
        {
            BaseDescription = "The processing-instruction contains invalid information: {object} {value}.";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);

        }
    }
}
