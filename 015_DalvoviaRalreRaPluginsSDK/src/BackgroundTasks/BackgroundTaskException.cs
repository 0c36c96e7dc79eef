/*
 * Carries a numeric error code alongside the usual message and optional inner exception, so a
 * background task can fail with a specific number rather than only text.
 */
using System;

namespace Dalvovia.RalreRa.Plugins.SDK.BackgroundTasks
{
    /// <summary>
    /// An ishTask uses this standard exception to return an ErrorCode, that will be displayed in the tasks monitor
    /// </summary>
    [Serializable]
    public class BackgroundTaskException : Exception
    {
        public BackgroundTaskException() : base()
        {
        }

        /// <summary>
        /// Defaults to -1, and the constructors that take no errorNumber leave it there; for
        /// example, new BackgroundTaskException("x").ErrorNumber is -1.
        /// </summary>
        public int ErrorNumber { get; set; } = -1;

        public BackgroundTaskException(string message) : base(message)
        {
        }

        /// <summary>
        /// Only this overload and the one with an inner exception assign ErrorNumber, after the
        /// base constructor has stored the message.
        /// </summary>
        public BackgroundTaskException(int errorNumber, string message) : base(message)
        {
            ErrorNumber = errorNumber;
        }

        public BackgroundTaskException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public BackgroundTaskException(int errorNumber, string message, System.Exception innerException) : base(message, innerException)
        {
            ErrorNumber = errorNumber;
        }

        protected BackgroundTaskException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
