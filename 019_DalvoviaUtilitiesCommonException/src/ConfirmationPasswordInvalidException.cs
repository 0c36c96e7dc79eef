/*
 * Defines a parameterless error for a new password that differs from its confirmation. It passes
 * its resource id to the base and sets fixed text.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The new password does not match the confirmation password. Please retry.
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class ConfirmationPasswordInvalidException : DalvoviaException
    {
        public ConfirmationPasswordInvalidException() : base(ExceptionConstants.ResourceIds.ConfirmationPasswordInvalid)
        {
            BaseDescription = @"The new password does not match the confirmation password. Please retry.";
        }
        /// <summary>
        /// Same fixed text; the only difference is the causing exception handed to the base.
        /// </summary>
        public ConfirmationPasswordInvalidException(Exception innerException) : base(ExceptionConstants.ResourceIds.ConfirmationPasswordInvalid, innerException)
        {
            BaseDescription = @"The new password does not match the confirmation password. Please retry.";
        }
    }
}
