/*
 * Defines the internal ConfigurationException for a processing instruction found more times than
 * allowed. A single "reason" parameter holds the detail that follows the fixed sentence.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Extra processing-instruction found. {0}
    /// </summary>
    internal class ExtraProcessingInstructionException : ConfigurationException
    {
        public ExtraProcessingInstructionException(string reasonParameter)
            : base(ExceptionConstants.ResourceIds.ExtraProcessingInstruction)
        {
            // The {reason} placeholder comes after a full stop and a space, so callers pass a
            // complete sentence or fragment that stands after "found.".
            BaseDescription = "Extra processing-instruction found. {reason}";
            SetParameter("reason", reasonParameter);

        }

        /// <summary>
        /// Adds the causing exception ahead of the reason string.
        /// </summary>
        public ExtraProcessingInstructionException(Exception innerException, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.ExtraProcessingInstruction, innerException)
        {
            BaseDescription = "Extra processing-instruction found. {reason}";
            SetParameter("reason", reasonParameter);

        }
    }
}
