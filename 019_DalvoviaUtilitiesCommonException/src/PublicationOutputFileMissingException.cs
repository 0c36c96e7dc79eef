/*
 * Defines a parameterless error for a publication output with no attached file. It passes its
 * resource id to the base and sets fixed text.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// No file is attached to this publication output.
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class PublicationOutputFileMissingException : DalvoviaException
    {
        public PublicationOutputFileMissingException() : base(ExceptionConstants.ResourceIds.PublicationOutputFileMissing)
        {
            BaseDescription = @"No file is attached to this publication output.";
        }
        /// <summary>
        /// Same fixed text; only the causing exception passed to the base differs.
        /// </summary>
        public PublicationOutputFileMissingException(Exception innerException) : base(ExceptionConstants.ResourceIds.PublicationOutputFileMissing, innerException)
        {
            BaseDescription = @"No file is attached to this publication output.";
        }
    }
}
