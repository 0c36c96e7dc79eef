/*
 * Defines the internal ConfigurationException for a new password and its confirmation that do not
 * match. It has no parameters, so neither password value is stored in the exception.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The provided passwords did not match. Please enter the same password in both fields.
    /// </summary>
    internal class NewPasswordDiffersFromConfirmPasswordException : ConfigurationException
    {
        public NewPasswordDiffersFromConfirmPasswordException()
            : base(ExceptionConstants.ResourceIds.NewPasswordDiffersFromConfirmPassword)
        {
            BaseDescription = "The provided passwords did not match. Please enter the same password in both fields.";
        }

        /// <summary>
        /// Keeps the inner exception. The description must stay equal to the parameterless one.
        /// </summary>
        public NewPasswordDiffersFromConfirmPasswordException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.NewPasswordDiffersFromConfirmPassword, innerException)
        {
            BaseDescription = "The provided passwords did not match. Please enter the same password in both fields.";
        }
    }
}
