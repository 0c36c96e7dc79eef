/*
 * Defines a parameterless error. Each constructor gives the base its resource id and sets a fixed
 * description with no tokens, so it stores no named values.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// First error of the RalreRa.API20 starts with 107001
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class API20FirstErrorException : DalvoviaException
    {
        public API20FirstErrorException() : base(ExceptionConstants.ResourceIds.API20FirstError)
        {
            BaseDescription = @"First error of the RalreRa.API20 starts with 107001";
        }
        /// <summary>
        /// Same text as above; the causing exception is also passed to the base.
        /// </summary>
        public API20FirstErrorException(Exception innerException) : base(ExceptionConstants.ResourceIds.API20FirstError, innerException)
        {
            BaseDescription = @"First error of the RalreRa.API20 starts with 107001";
        }
    }
}
