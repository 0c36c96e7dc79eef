using System;
using Microsoft.Extensions.Logging;

namespace Dalvovia.Utilities.Logging.Extensions
{
    public static class FastLoggerExtensions
    {
        /// <summary>
        /// Defined once and reused, so the message template is parsed a single time for every call.
        /// </summary>
        private static readonly Action<ILogger, string, Exception> _logExceptionCallback =
            LoggerMessage.Define<string>(LogLevel.Error, new EventId(), "{Message}");

        /// <summary>
        /// Helper method to log complex exception data because a single string is logged
        /// into Message of TraceEvent instead of "StructuredMessage.MessageArgument(key)"
        /// Signature of IIshLogger otherwise cannot support the exceptiondata from Microsoft.Extensions.Logging
        /// </summary>
        public static void LogException(this ILogger logger, string message, Exception ex)
        {
            // Always logged at Error; the exception goes through as the exception, not as text in
            // the message.
            _logExceptionCallback(logger, message, ex);
        }

    }
}
