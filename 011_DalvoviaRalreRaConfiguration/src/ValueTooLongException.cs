/*
 * Defines the internal ConfigurationException for a value longer than a character limit. The limit
 * is stored under the key "maxlength".
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The value exceeds the limit of {0} characters.
    /// </summary>
    internal class ValueTooLongException : ConfigurationException
    {
        /// <summary>
        /// The limit is a string, not a number, so callers format it themselves. For example, a
        /// limit of 255 is passed as "255".
        /// </summary>
        public ValueTooLongException(string maxlengthParameter)
            : base(ExceptionConstants.ResourceIds.ValueTooLong)
        {
            BaseDescription = "The value exceeds the limit of {maxlength} characters.";
            SetParameter("maxlength", maxlengthParameter);

        }

        /// <summary>
        /// Takes the cause first, then the limit as a string.
        /// </summary>
        public ValueTooLongException(Exception innerException, string maxlengthParameter)
            : base(ExceptionConstants.ResourceIds.ValueTooLong, innerException)
        {
            BaseDescription = "The value exceeds the limit of {maxlength} characters.";
            SetParameter("maxlength", maxlengthParameter);

        }
    }
}
