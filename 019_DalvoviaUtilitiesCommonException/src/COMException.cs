using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// Common base COM class for our library. It is a non sealed class, should be the only one though, to capture all COM exceptions.
    /// </summary>
    public abstract class COMException : ApplicationException
    {
        /// <summary>
        /// Constructs a <see cref="COMException"/>
        /// </summary>
        /// <param name="message">Message to explain the cause of the exception</param>
        public COMException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a <see cref="COMException"/>
        /// </summary>
        /// <param name="message">Message to explain the cause of the exception</param>
        /// <param name="innerException">The inner exception that caused the exception</param>
        public COMException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

}
