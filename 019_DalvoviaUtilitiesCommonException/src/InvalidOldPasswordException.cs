/*
 * Defines a parameterless error for a rejected old password, with a resource id for the base and a
 * fixed description.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The old password is invalid.
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class InvalidOldPasswordException : DalvoviaException
    {
        public InvalidOldPasswordException() : base(ExceptionConstants.ResourceIds.InvalidOldPassword)
        {
            BaseDescription = @"The old password is invalid.";
        }
        /// <summary>
        /// Same text, plus the wrapped cause passed to the base.
        /// </summary>
        public InvalidOldPasswordException(Exception innerException) : base(ExceptionConstants.ResourceIds.InvalidOldPassword, innerException)
        {
            BaseDescription = @"The old password is invalid.";
        }
    }
}
