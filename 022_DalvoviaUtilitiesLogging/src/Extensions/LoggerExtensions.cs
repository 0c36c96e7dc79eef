using Dalvovia.Utilities.Logging.LogEvents;
using Dalvovia.Utilities.Logging.Tokens;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Extensions.Logging;

namespace Dalvovia.Utilities.Logging.Extensions
{
    /// <summary>
    /// This static class provides extension methods for easy runtime extension of <see cref="ILogger"/> 
    /// with method tracing, exception handling and other utility methods.
    /// </summary>
    public static class LoggerExtensions
    {
        /// <summary>
        /// A default EventId has Id 0 and no name, so exceptions logged without an explicit id all
        /// share event id 0.
        /// </summary>
        private static readonly EventId DefaultExceptionEventId = default(EventId);
        /// <summary>
        /// This is passed as the message template and has no placeholders, so the exception text is
        /// not inserted into it; the exception object goes to the logger separately, and the
        /// provider decides how to render it after this prefix.
        /// </summary>
        private const string DefaultExceptionMessage = "Error occurred: ";

        /// <summary>
        /// Log a Trace message
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="args">A set of values whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// [V15] Follows the Microsoft default's logging implementation where the message is build, for the 6.0.0 release the data will be kept 
        /// as values/dictionaries untill it is actually logged. Only log when the logLevel is enabled can save string processing.
        /// see https://github.com/dotnet/extensions/issues/1764
        /// </remarks>
        [Obsolete("[V15] Use the \"Trace\" functions with generic parameters that don't do the data boxing.")]
        public static void Trace(this ILogger logger, string message, params object[] args)
            => logger.LogTrace(message, args);

        /// <summary>
        /// Log a Trace message
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        public static void Trace(this ILogger logger, string message) 
            => logger.LogMessage(LogLevel.Trace, message);

        /// <summary>
        /// Log a Trace message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        public static void Trace<T0>(this ILogger logger, string message, T0 arg0) 
            => logger.LogMessage(LogLevel.Trace, message, arg0);

        /// <summary>
        /// Log a Trace message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        public static void Trace<T0, T1>(this ILogger logger, string message, T0 arg0, T1 arg1) 
            => logger.LogMessage(LogLevel.Trace, message, arg0, arg1);

        /// <summary>
        /// Log a Trace message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <typeparam name="T2">The type of the third argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        /// <param name="arg2">An additional value t3 whose content is added as additional info to the log message.</param>
        public static void Trace<T0, T1, T2>(this ILogger logger, string message, T0 arg0, T1 arg1, T2 arg2) 
            => logger.LogMessage(LogLevel.Trace, message, arg0, arg1, arg2);

        /// <summary>
        /// Log a Trace message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <typeparam name="T2">The type of the third argument</typeparam>
        /// <typeparam name="T3">The type of the fourth argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        /// <param name="arg2">An additional value t3 whose content is added as additional info to the log message.</param>
        /// <param name="arg3">An additional value t4 whose content is added as additional info to the log message.</param>
        public static void Trace<T0, T1, T2, T3>(this ILogger logger, string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3) 
            => logger.LogMessage(LogLevel.Trace, message, arg0, arg1, arg2, arg3);

        /// <summary>
        /// Log an Exception
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="exception">The exception object.</param>
        /// <remarks>
        /// Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.
        /// </remarks>
        public static void TraceException(this ILogger logger, Exception exception)
            => logger.LogTrace(DefaultExceptionEventId, exception, DefaultExceptionMessage);

        /// <summary>
        /// Log an Exception with variable context
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="exception">The exception object.</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.</description></item>
        /// <item><description>Each key-value pair is added as log information.</description></item>
        /// </list> 
        /// </remarks>
        public static void TraceException(this ILogger logger, Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            // The exception is written first and the variables second, as two separate log entries
            // at Trace level, so the variables appear after the error they describe.
            logger.TraceException(exception);
            // Each entry checks the level on its own, so with Trace disabled neither entry is
            // written and the variable event is never allocated.
            logger.TraceVariables(variables);
        }
        
        /// <summary>
        /// Log an Exception with variable context and different variables for logging and tracing
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="exception">The exception object.</param>
        /// <param name="logVariables">A set of variables whose content is logged.</param>
        /// <param name="traceVariables">A set of variables whose content is traced.</param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.</description></item>
        /// <item><description>Each key-value pair of <paramref name="logVariables"/> is logged.</description></item>
        /// <item><description>Each key-value pair of <paramref name="traceVariables"/> is traced.</description></item>
        /// </list> 
        /// </remarks>
        public static void TraceException(this ILogger logger, Exception exception, IEnumerable<KeyValuePair<string, object>> logVariables, IEnumerable<KeyValuePair<string, object>> traceVariables)
        {
            // This writes the exception entry first, then one variables entry that carries both
            // sets, so the log and trace sets stay together in a single event.
            logger.TraceException(exception);
            logger.TraceVariables(logVariables, traceVariables);
        }
        
        /// <summary>
        /// Log an Exception
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="eventId">Error identifier</param>
        /// <param name="exception">The exception object.</param>
        /// <remarks>
        /// Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.
        /// </remarks>
        public static void TraceException(this ILogger logger, EventId eventId, Exception exception)
            => logger.LogTrace(eventId, exception, DefaultExceptionMessage);

        /// <summary>
        /// Log an Exception with variable context
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="eventId">Error identifier</param>
        /// <param name="exception">The exception object.</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.</description></item>
        /// <item><description>Each key-value pair is added as log information.</description></item>
        /// </list> 
        /// </remarks>
        public static void TraceException(this ILogger logger, EventId eventId, Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            // The given event id goes only on the exception entry; the variables entry that
            // follows always uses the default event id.
            logger.TraceException(eventId, exception);
            logger.TraceVariables(variables);
        }

        /// <summary>
        /// Log a set of variable as Trace
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// Each key-value pair is added as log information
        /// </remarks>
        public static void TraceVariables(this ILogger logger, IEnumerable<KeyValuePair<string, object>> variables)
            => logger.LogVariables(LogLevel.Trace, variables);
        
        /// <summary>
        /// Log two set of variables as Trace, one for the logger the second for the NLog TraceListener
        /// </summary>
        /// <param name="logger">Microsoft.Extensions.Log.ILogger</param>
        /// <param name="logVariables">A set of variables whose content is logged.</param>
        /// <param name="traceVariables">A set of variables whose content is traced.</param>
        /// <remarks>
        /// <list type="bullet">
        ///     <item><description>Each key-value pair is logged.</description></item>
        ///     <item><description>Each key-value pair is traced.</description></item>
        /// </list>
        /// </remarks>
        public static void TraceVariables(this ILogger logger, IEnumerable<KeyValuePair<string, object>> logVariables, IEnumerable<KeyValuePair<string, object>> traceVariables)
            => logger.LogVariables(LogLevel.Trace, logVariables, traceVariables);

        /// <summary>
        /// Log a Debug message
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="args">A set of values whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// [V15] Follows the Microsoft default's logging implementation where the message is build, for the 6.0.0 release the data will be kept 
        /// as values/dictionaries untill it is actually logged. Only log when the logLevel is enabled can save string processing.
        /// see https://github.com/dotnet/extensions/issues/1764
        /// </remarks>
        [Obsolete("[V15] Use the \"Debug\" functions with generic parameters that don't do the data boxing.")]
        public static void Debug(this ILogger logger, string message, params object[] args)
            => logger.LogDebug(message, args);

        /// <summary>
        /// Log a Debug message
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        public static void Debug(this ILogger logger, string message) 
            => logger.LogMessage(LogLevel.Debug, message);

        /// <summary>
        /// Log a Debug message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        public static void Debug<T0>(this ILogger logger, string message, T0 arg0) 
            => logger.LogMessage(LogLevel.Debug, message, arg0);

        /// <summary>
        /// Log a Debug message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        public static void Debug<T0, T1>(this ILogger logger, string message, T0 arg0, T1 arg1) 
            => logger.LogMessage(LogLevel.Debug, message, arg0, arg1);

        /// <summary>
        /// Log a Debug message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <typeparam name="T2">The type of the third argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        /// <param name="arg2">An additional value t3 whose content is added as additional info to the log message.</param>
        public static void Debug<T0, T1, T2>(this ILogger logger, string message, T0 arg0, T1 arg1, T2 arg2) 
            => logger.LogMessage(LogLevel.Debug, message, arg0, arg1, arg2);

        /// <summary>
        /// Log a Debug message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <typeparam name="T2">The type of the third argument</typeparam>
        /// <typeparam name="T3">The type of the fourth argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        /// <param name="arg2">An additional value t3 whose content is added as additional info to the log message.</param>
        /// <param name="arg3">An additional value t4 whose content is added as additional info to the log message.</param>
        public static void Debug<T0, T1, T2, T3>(this ILogger logger, string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3) 
            => logger.LogMessage(LogLevel.Debug, message, arg0, arg1, arg2, arg3);

        /// <summary>
        /// Log an Exception
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="exception">The exception object.</param>
        /// <remarks>
        /// Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.
        /// </remarks>
        public static void DebugException(this ILogger logger, Exception exception)
            => logger.LogDebug(DefaultExceptionEventId, exception, DefaultExceptionMessage);

        /// <summary>
        /// Log an Exception with variable context
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="exception">The exception object.</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.</description></item>
        /// <item><description>Each key-value pair is added as log information.</description></item>
        /// </list>
        /// </remarks>
        public static void DebugException(this ILogger logger, Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            // The order matches the other levels: the exception entry is written before the
            // variables, both at Debug.
            logger.DebugException(exception);
            logger.DebugVariables(variables);
        }

        /// <summary>
        /// Log an Exception
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="eventId">Error identifier</param>
        /// <param name="exception">The exception object.</param>
        /// <remarks>
        /// Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.
        /// </remarks>
        public static void DebugException(this ILogger logger, EventId eventId, Exception exception)
            => logger.LogDebug(eventId, exception, DefaultExceptionMessage);

        /// <summary>
        /// Log an Exception with variable context
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="eventId">Error identifier</param>
        /// <param name="exception">The exception object.</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.</description></item>
        /// <item><description>Each key-value pair is added as log information.</description></item>
        /// </list> 
        /// </remarks>
        public static void DebugException(this ILogger logger, EventId eventId, Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            // Only the exception entry carries the event id; the Debug variables entry uses the
            // default id.
            logger.DebugException(eventId, exception);
            logger.DebugVariables(variables);
        }

        /// <summary>
        /// Log a set of variable as Debug
        /// </summary>
        /// <param name="logger">Microsoft.Extensions.Log.ILogger</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// Each key-value pair is added as log information
        /// </remarks>
        public static void DebugVariables(this ILogger logger, IEnumerable<KeyValuePair<string, object>> variables)
            => logger.LogVariables(LogLevel.Debug, variables);

        /// <summary>
        /// Log a Info message
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="args">A set of values whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// [V15] Follows the Microsoft default's logging implementation where the message is build, for the 6.0.0 release the data will be kept 
        /// as values/dictionaries untill it is actually logged. Only log when the logLevel is enabled can save string processing.
        /// see https://github.com/dotnet/extensions/issues/1764
        /// </remarks>
        [Obsolete("[V15] Use the \"Info\" functions with generic parameters that don't do the data boxing.")]
        public static void Info(this ILogger logger, string message, params object[] args)
            => logger.LogInformation(message, args);

        /// <summary>
        /// Log a Info message
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        public static void Info(this ILogger logger, string message) 
            => logger.LogMessage(LogLevel.Information, message);

        /// <summary>
        /// Log a Info message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        public static void Info<T0>(this ILogger logger, string message, T0 arg0) 
            => logger.LogMessage(LogLevel.Information, message, arg0);

        /// <summary>
        /// Log a Info message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        public static void Info<T0, T1>(this ILogger logger, string message, T0 arg0, T1 arg1) 
            => logger.LogMessage(LogLevel.Information, message, arg0, arg1);

        /// <summary>
        /// Log a Info message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <typeparam name="T2">The type of the third argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        /// <param name="arg2">An additional value t3 whose content is added as additional info to the log message.</param>
        public static void Info<T0, T1, T2>(this ILogger logger, string message, T0 arg0, T1 arg1, T2 arg2) 
            => logger.LogMessage(LogLevel.Information, message, arg0, arg1, arg2);

        /// <summary>
        /// Log a Info message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <typeparam name="T2">The type of the third argument</typeparam>
        /// <typeparam name="T3">The type of the fourth argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        /// <param name="arg2">An additional value t3 whose content is added as additional info to the log message.</param>
        /// <param name="arg3">An additional value t4 whose content is added as additional info to the log message.</param>
        public static void Info<T0, T1, T2, T3>(this ILogger logger, string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3) 
            => logger.LogMessage(LogLevel.Information, message, arg0, arg1, arg2, arg3);

        /// <summary>
        /// Log an Exception
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="exception">The exception object.</param>
        /// <remarks>
        /// Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.
        /// </remarks>
        public static void InfoException(this ILogger logger, Exception exception)
            => logger.LogInformation(DefaultExceptionEventId, exception, DefaultExceptionMessage);

        /// <summary>
        /// Log an Exception with variable context
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="exception">The exception object.</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.</description></item>
        /// <item><description>Each key-value pair is added as log information.</description></item>
        /// </list>
        /// </remarks>
        public static void InfoException(this ILogger logger, Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            // The exception entry is written at Information before the variables entry at the same
            // level.
            logger.InfoException(exception);
            logger.InfoVariables(variables);
        }

        /// <summary>
        /// Log an Exception
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="eventId">Error identifier</param>
        /// <param name="exception">The exception object.</param>
        /// <remarks>
        /// Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.
        /// </remarks>
        public static void InfoException(this ILogger logger, EventId eventId, Exception exception)
            => logger.LogInformation(eventId, exception, DefaultExceptionMessage);

        /// <summary>
        /// Log an Exception with variable context
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="eventId">Error identifier</param>
        /// <param name="exception">The exception object.</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.</description></item>
        /// <item><description>Each key-value pair is added as log information.</description></item>
        /// </list> 
        /// </remarks>
        public static void InfoException(this ILogger logger, EventId eventId, Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            // The event id applies to the exception entry only; the variables entry below uses the
            // default id.
            logger.InfoException(eventId, exception);
            logger.InfoVariables(variables);
        }

        /// <summary>
        /// Log a set of variable as Info
        /// </summary>
        /// <param name="logger">Microsoft.Extensions.Log.ILogger</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// Each key-value pair is added as log information
        /// </remarks>
        public static void InfoVariables(this ILogger logger, IEnumerable<KeyValuePair<string, object>> variables)
            => logger.LogVariables(LogLevel.Information, variables);

        /// <summary>
        /// Log a Warn message
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="args">A set of values whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// [V15] Follows the Microsoft default's logging implementation where the message is build, for the 6.0.0 release the data will be kept 
        /// as values/dictionaries untill it is actually logged. Only log when the logLevel is enabled can save string processing.
        /// see https://github.com/dotnet/extensions/issues/1764
        /// </remarks>
        [Obsolete("[V15] Use the \"Warn\" functions with generic parameters that don't do the data boxing.")]
        public static void Warn(this ILogger logger, string message, params object[] args)
            => logger.LogWarning(message, args);

        /// <summary>
        /// Log a Warn message
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        public static void Warn(this ILogger logger, string message) 
            => logger.LogMessage(LogLevel.Warning, message);

        /// <summary>
        /// Log a Warn message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        public static void Warn<T0>(this ILogger logger, string message, T0 arg0) 
            => logger.LogMessage(LogLevel.Warning, message, arg0);

        /// <summary>
        /// Log a Warn message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        public static void Warn<T0, T1>(this ILogger logger, string message, T0 arg0, T1 arg1) 
            => logger.LogMessage(LogLevel.Warning, message, arg0, arg1);

        /// <summary>
        /// Log a Warn message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <typeparam name="T2">The type of the third argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        /// <param name="arg2">An additional value t3 whose content is added as additional info to the log message.</param>
        public static void Warn<T0, T1, T2>(this ILogger logger, string message, T0 arg0, T1 arg1, T2 arg2) 
            => logger.LogMessage(LogLevel.Warning, message, arg0, arg1, arg2);

        /// <summary>
        /// Log a Warn message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <typeparam name="T2">The type of the third argument</typeparam>
        /// <typeparam name="T3">The type of the fourth argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        /// <param name="arg2">An additional value t3 whose content is added as additional info to the log message.</param>
        /// <param name="arg3">An additional value t4 whose content is added as additional info to the log message.</param>
        public static void Warn<T0, T1, T2, T3>(this ILogger logger, string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3) 
            => logger.LogMessage(LogLevel.Warning, message, arg0, arg1, arg2, arg3);

        /// <summary>
        /// Log an Exception
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="exception">The exception object.</param>
        /// <remarks>
        /// Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.
        /// </remarks>
        public static void WarnException(this ILogger logger, Exception exception)
            => logger.LogWarning(DefaultExceptionEventId, exception, DefaultExceptionMessage);

        /// <summary>
        /// Log an Exception with variable context
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="exception">The exception object.</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.</description></item>
        /// <item><description>Each key-value pair is added as log information.</description></item>
        /// </list>
        /// </remarks>
        public static void WarnException(this ILogger logger, Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            // The Warning exception entry is written first, then the variables as their own
            // Warning entry.
            logger.WarnException(exception);
            logger.WarnVariables(variables);
        }

        /// <summary>
        /// Log an Exception
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="eventId">Error identifier</param>
        /// <param name="exception">The exception object.</param>
        /// <remarks>
        /// Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.
        /// </remarks>
        public static void WarnException(this ILogger logger, EventId eventId, Exception exception)
            => logger.LogWarning(eventId, exception, DefaultExceptionMessage);

        /// <summary>
        /// Log an Exception with variable context
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="eventId">Error identifier</param>
        /// <param name="exception">The exception object.</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.</description></item>
        /// <item><description>Each key-value pair is added as log information.</description></item>
        /// </list> 
        /// </remarks>
        public static void WarnException(this ILogger logger, EventId eventId, Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            // The event id applies only to the exception entry; the variables entry uses the
            // default id.
            logger.WarnException(eventId, exception);
            logger.WarnVariables(variables);
        }

        /// <summary>
        /// Log a set of variable as Warning
        /// </summary>
        /// <param name="logger">Microsoft.Extensions.Log.ILogger</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// Each key-value pair is added as log information
        /// </remarks>
        public static void WarnVariables(this ILogger logger, IEnumerable<KeyValuePair<string, object>> variables)
            => logger.LogVariables(LogLevel.Warning, variables);

        /// <summary>
        /// Log a Error message
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="args">A set of values whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// [V15] Follows the Microsoft default's logging implementation where the message is build, for the 6.0.0 release the data will be kept 
        /// as values/dictionaries untill it is actually logged. Only log when the logLevel is enabled can save string processing.
        /// see https://github.com/dotnet/extensions/issues/1764
        /// </remarks>
        [Obsolete("[V15] Use the \"Error\" functions with generic parameters that don't do the data boxing.")]
        public static void Error(this ILogger logger, string message, params object[] args)
            => logger.LogError(message, args);

        /// <summary>
        /// Log a Error message
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        public static void Error(this ILogger logger, string message) 
            => logger.LogMessage(LogLevel.Error, message);

        /// <summary>
        /// Log a Error message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        public static void Error<T0>(this ILogger logger, string message, T0 arg0) 
            => logger.LogMessage(LogLevel.Error, message, arg0);

        /// <summary>
        /// Log a Error message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        public static void Error<T0, T1>(this ILogger logger, string message, T0 arg0, T1 arg1) 
            => logger.LogMessage(LogLevel.Error, message, arg0, arg1);

        /// <summary>
        /// Log a Error message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <typeparam name="T2">The type of the third argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        /// <param name="arg2">An additional value t3 whose content is added as additional info to the log message.</param>
        public static void Error<T0, T1, T2>(this ILogger logger, string message, T0 arg0, T1 arg1, T2 arg2) 
            => logger.LogMessage(LogLevel.Error, message, arg0, arg1, arg2);

        /// <summary>
        /// Log a Error message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <typeparam name="T2">The type of the third argument</typeparam>
        /// <typeparam name="T3">The type of the fourth argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        /// <param name="arg2">An additional value t3 whose content is added as additional info to the log message.</param>
        /// <param name="arg3">An additional value t4 whose content is added as additional info to the log message.</param>
        public static void Error<T0, T1, T2, T3>(this ILogger logger, string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3) 
            => logger.LogMessage(LogLevel.Error, message, arg0, arg1, arg2, arg3);

        /// <summary>
        /// Log an Exception
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="exception">The exception object.</param>
        /// <remarks>
        /// Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.
        /// </remarks>
        public static void ErrorException(this ILogger logger, Exception exception)
            => logger.LogError(DefaultExceptionEventId, exception, DefaultExceptionMessage);

        /// <summary>
        /// Log an Exception with variable context
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="exception">The exception object.</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.</description></item>
        /// <item><description>Each key-value pair is added as log information.</description></item>
        /// </list>
        /// </remarks>
        public static void ErrorException(this ILogger logger, Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            // The Error exception entry is written first, then the variables as a separate Error
            // entry, so a reader sees the error before its context.
            logger.ErrorException(exception);
            logger.ErrorVariables(variables);
        }

        /// <summary>
        /// Log an Exception
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="eventId">Error identifier</param>
        /// <param name="exception">The exception object.</param>
        /// <remarks>
        /// Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.
        /// </remarks>
        public static void ErrorException(this ILogger logger, EventId eventId, Exception exception)
            => logger.LogError(eventId, exception, DefaultExceptionMessage);

        /// <summary>
        /// Log an Exception with variable context
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="eventId">Error identifier</param>
        /// <param name="exception">The exception object.</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.</description></item>
        /// <item><description>Each key-value pair is added as log information.</description></item>
        /// </list> 
        /// </remarks>
        public static void ErrorException(this ILogger logger, EventId eventId, Exception exception, IEnumerable<KeyValuePair<string, object>> variables) 
        {
            // The event id goes on the exception entry only; the following variables entry uses
            // the default id.
            logger.ErrorException(eventId, exception);
            logger.ErrorVariables(variables);
        }

        /// <summary>
        /// Log a set of variable as Error
        /// </summary>
        /// <param name="logger">Microsoft.Extensions.Log.ILogger</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// Each key-value pair is added as log information
        /// </remarks>
        public static void ErrorVariables(this ILogger logger, IEnumerable<KeyValuePair<string, object>> variables)
            => logger.LogVariables(LogLevel.Error, variables);

        /// <summary>
        /// Log a Fatal message
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="args">A set of values whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// [V15] Follows the Microsoft default's logging implementation where the message is build, for the 6.0.0 release the data will be kept 
        /// as values/dictionaries untill it is actually logged. Only log when the logLevel is enabled can save string processing.
        /// see https://github.com/dotnet/extensions/issues/1764
        /// </remarks>
        [Obsolete("[V15] Use the \"Fatal\" functions with generic parameters that don't do the data boxing.")]
        public static void Fatal(this ILogger logger, string message, params object[] args)
            => logger.LogCritical(message, args);

        /// <summary>
        /// Log a Fatal message
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        public static void Fatal(this ILogger logger, string message) 
            => logger.LogMessage(LogLevel.Critical, message);

        /// <summary>
        /// Log a Fatal message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        public static void Fatal<T0>(this ILogger logger, string message, T0 arg0) 
            => logger.LogMessage(LogLevel.Critical, message, arg0);

        /// <summary>
        /// Log a Fatal message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        public static void Fatal<T0, T1>(this ILogger logger, string message, T0 arg0, T1 arg1) 
            => logger.LogMessage(LogLevel.Critical, message, arg0, arg1);

        /// <summary>
        /// Log a Fatal message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <typeparam name="T2">The type of the third argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        /// <param name="arg2">An additional value t3 whose content is added as additional info to the log message.</param>
        public static void Fatal<T0, T1, T2>(this ILogger logger, string message, T0 arg0, T1 arg1, T2 arg2) 
            => logger.LogMessage(LogLevel.Critical, message, arg0, arg1, arg2);

        /// <summary>
        /// Log a Fatal message
        /// </summary>
        /// <typeparam name="T0">The type of the first argument</typeparam>
        /// <typeparam name="T1">The type of the second argument</typeparam>
        /// <typeparam name="T2">The type of the third argument</typeparam>
        /// <typeparam name="T3">The type of the fourth argument</typeparam>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="arg0">An additional value t1 whose content is added as additional info to the log message.</param>
        /// <param name="arg1">An additional value t2 whose content is added as additional info to the log message.</param>
        /// <param name="arg2">An additional value t3 whose content is added as additional info to the log message.</param>
        /// <param name="arg3">An additional value t4 whose content is added as additional info to the log message.</param>
        public static void Fatal<T0, T1, T2, T3>(this ILogger logger, string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3) 
            => logger.LogMessage(LogLevel.Critical, message, arg0, arg1, arg2, arg3);

        /// <summary>
        /// Log an Exception
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="exception">The exception object.</param>
        /// <remarks>
        /// Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.
        /// </remarks>
        public static void FatalException(this ILogger logger, Exception exception)
            => logger.LogCritical(DefaultExceptionEventId, exception, DefaultExceptionMessage);

        /// <summary>
        /// Log an Exception with variable context
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="exception">The exception object.</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.</description></item>
        /// <item><description>Each key-value pair is added as log information.</description></item>
        /// </list>
        /// </remarks>
        public static void FatalException(this ILogger logger, Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            // Critical entries follow the same order as the other levels: the exception first,
            // then the variables.
            logger.FatalException(exception);
            logger.FatalVariables(variables);
        }

        /// <summary>
        /// Log an Exception
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="eventId">Error identifier</param>
        /// <param name="exception">The exception object.</param>
        /// <remarks>
        /// Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.
        /// </remarks>
        public static void FatalException(this ILogger logger, EventId eventId, Exception exception)
            => logger.LogCritical(eventId, exception, DefaultExceptionMessage);

        /// <summary>
        /// Log an Exception with variable context
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="eventId">Error identifier</param>
        /// <param name="exception">The exception object.</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// <list type="bullet">
        /// <item><description>Exception message and stack trace is added as log information. The message will be prefixed by <see cref="DefaultExceptionMessage"/>.</description></item>
        /// <item><description>Each key-value pair is added as log information.</description></item>
        /// </list> 
        /// </remarks>
        public static void FatalException(this ILogger logger, EventId eventId, Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            // The event id is set on the exception entry only; the variables entry is logged with
            // the default id.
            logger.FatalException(eventId, exception);
            logger.FatalVariables(variables);
        }

        /// <summary>
        /// Log a set of variable as Critical
        /// </summary>
        /// <param name="logger">Microsoft.Extensions.Log.ILogger</param>
        /// <param name="variables">A set of variables whose content is added as additional info to the log message.</param>
        /// <remarks>
        /// Each key-value pair is added as log information
        /// </remarks>
        public static void FatalVariables(this ILogger logger, IEnumerable<KeyValuePair<string, object>> variables)
            => logger.LogVariables(LogLevel.Critical, variables);

        /// <summary>
        /// Use to initialize a scope, recording time until disposed/time spend between Begin and End
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <returns>
        /// <para>It returns TimerToken in which disposed (using os using(var token) style) will leave the scope.
        ///       Example:
        ///       <code>
        ///           using(Logger.TimerBegin()){
        ///           }
        ///       </code>
        /// </para>
        /// <para>
        ///    Begin/End functionality used to avoid touch method formatting which by NotePad and VisualStudio for following code:
        ///    <code>
        ///       using(Logger.TimeBegin())
        ///       {
        ///       
        ///       }
        ///     </code>
        /// </para>
        /// There is nothing to trace out with given token.
        /// </returns>
        public static TimerToken TimerBegin(this ILogger logger) 
            => TimerToken.BeginScope(logger, string.Empty);

        /// <summary>
        /// Use to initialize a scope, recording time until disposed/time spend between Begin and End
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="message">The message to log.</param>
        /// <returns>
        /// <para>It returns TimerToken in which disposed (using os using(var token) style) will leave the scope.
        ///       Example:
        ///       <code>
        ///           using(Logger.TimerBegin()){
        ///           }
        ///       </code>
        /// </para>
        /// <para>
        ///    Begin/End functionality used to avoid touch method formatting which by NotePad and VisualStudio for following code:
        ///    <code>
        ///       using(Logger.TimeBegin())
        ///       {
        ///       
        ///       }
        ///     </code>
        /// </para>
        /// There is nothing to trace out with given token.
        /// </returns>
        public static TimerToken TimerBegin(this ILogger logger, string message)
            => TimerToken.BeginScope(logger, message);

        /// <summary>
        /// Use to initialize a scope, recording time until disposed/time spend between Begin and End. 
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="logFunc">Function to retrieve message.</param>
        /// <returns>
        /// <para>It returns TimerToken in which disposed (using os using(var token) style) will leave the scope.
        ///    Example:
        ///    <code>
        ///        using(Logger.TimerBegin()){
        ///        }
        ///    </code>
        /// </para>
        /// <para>
        ///    Begin/End functionality used to avoid touch method formatting which by NotePad and VisualStudio for following code:
        ///    <code>
        ///       using(Logger.TimeBegin())
        ///       {
        ///       
        ///       }
        ///     </code>
        /// </para>
        /// There is nothing to trace out with given token.
        /// </returns>
        public static TimerToken TimerBegin(this ILogger logger, Func<string> logFunc)
            => TimerBegin(logger, logFunc.Invoke());

        /// <summary>
        /// Use to mark method entering.
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <returns>
        /// <para>
        /// This method for tracing library exposes to method developer convenient way to mark method entering and return to TimeToken, which can be used for tracking MethodExit elapsed time.
        /// </para>
        /// TimerToken returned by MethodEnter takes advantage of using scope concept:
        /// <para>
        ///    Example:
        ///    <code>
        ///     using(Logger.MethodEnter()){
        ///     }
        ///     </code>
        /// </para>
        /// </returns>
        public static TimerToken MethodEnter(this ILogger logger)
            => TimerBegin(logger);

        /// <summary>
        /// Use to mark method entering, this is a convenient short hand for a single variable.
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="name">Name of the variable.</param>
        /// <param name="value">Value of the variable.</param>
        /// <returns>
        /// <para>
        /// This method for tracing library exposes to method developer convenient way to mark method entering and return to TimeToken, which can be used for tracking MethodExit elapsed time.
        /// </para>
        /// </returns>
        public static TimerToken MethodEnter(this ILogger logger, string name, object value)
            => logger.MethodEnter(new Dictionary<string, object> { [name] = value }, null);

        /// <summary>
        /// Use to mark method entering. Adds the given variables to the LogEvent.
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="logVariables">A set of variables whose content is logged.</param>
        /// <param name="traceVariables">A set of variables whose content is traced.</param>
        /// <returns>
        /// <para>
        /// This method for tracing library exposes to method developer convenient way to mark method entering and return to TimeToken, which can be used for tracking MethodExit elapsed time.
        /// </para>
        /// The returned token stays open until the caller disposes it, for example with a using block.
        /// </returns>
        public static TimerToken MethodEnter(this ILogger logger, IEnumerable<KeyValuePair<string, object>> logVariables, IEnumerable<KeyValuePair<string, object>> traceVariables = null)
        {
            // A Dictionary instance is used as is; any other enumerable is copied into a
            // Dictionary, so the timer scope and enter event get its variables.
            var logDictionary = AsDictionary(logVariables);
            // The trace set is converted the same way, so trace variables are written only when
            // there is at least one entry.
            var traceDictionary = AsDictionary(traceVariables);
            // The token is not disposed here; the caller owns it and ends the scope, so the
            // elapsed time covers the whole method.
            var token = TimerToken.BeginScope(logger, logDictionary);
            try
            {
                // The enter event is built only when Information is enabled, but the timer token
                // is created whatever the level, so every call still gets a token id.
                logger.LogMethodEnter(LogLevel.Information, logDictionary, token);
                // The trace variables go out at Trace level as a separate entry after the
                // Information-level enter event. They are filtered by Trace on their own, not by
                // the level of the enter event.
                if (traceDictionary?.Count > 0) logger.TraceVariables(traceVariables);
                // The token is returned open to the caller.
                return token;
            }
            catch
            {
                // No caller receives the token when the enter logging fails, so its scope ends here.
                token.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Mark method exiting. Adds back elapsed time in ms to the LogEvent.
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger.</param>
        /// <param name="token">Token marking method enter, for tracking elapsed time.</param>
        internal static void MethodExit(this ILogger logger, TimerToken token = null)
        {
            // A null token makes EndOrNull return null instead of throwing, so exit is still
            // logged, just without an elapsed time.
            var duration = token.EndOrNull();
            // With no duration, the token id placeholder is filled with null when the token itself
            // is null.
            if (duration == null) logger.Info("[MethodExit({TimerToken:D})]", token.GetTokenId());
            else logger.Info("[MethodExit({TimerToken:D})] {TimeElapsed} ms", token.GetTokenId(), new TimeSpan(duration.Value).TotalMilliseconds);
        }

        /// <summary>
        /// Returns the given variables as a Dictionary, copying them when they are another kind of
        /// enumerable.
        /// </summary>
        private static Dictionary<string, object> AsDictionary(IEnumerable<KeyValuePair<string, object>> variables)
        {
            if (variables == null) return null;
            if (variables is Dictionary<string, object> existing) return existing;
            var copy = new Dictionary<string, object>();
            foreach (var pair in variables) copy[pair.Key] = pair.Value;
            return copy;
        }

        /// <summary>
        /// The trace set defaults to null, so the single-set overloads build an event with only log
        /// variables.
        /// </summary>
        private static void LogVariables(this ILogger logger, LogLevel logLevel, IEnumerable<KeyValuePair<string, object>> logVariables, IEnumerable<KeyValuePair<string, object>> traceVariables = null)
        {
            // This level check comes before the event is constructed, so a disabled level costs no
            // allocation and no enumeration of the variables.
            if (logger.IsEnabled(logLevel))
                logger.Log(logLevel, default, new VariablesLogEvent(logLevel, logVariables, traceVariables), null, VariablesLogEvent.Formatter);
        }

        /// <summary>
        /// The timer is passed into the enter event, so the logged entry can carry the token of the
        /// scope it opens.
        /// </summary>
        private static void LogMethodEnter(this ILogger logger, LogLevel logLevel, IEnumerable<KeyValuePair<string, object>> logVariables, TimerToken timer)
        {
            // As with variables, the event object is created only when the level is enabled.
            if (logger.IsEnabled(logLevel))
                logger.Log(logLevel, default, new MethodEnterLogEvent(logVariables, timer, logLevel), null, MethodEnterLogEvent.Formatter);
        }

        /// <summary>
        /// Log message on the provided logging level if that logger level is enabled.
        /// </summary>
        /// <param name="logger">The Microsoft.Extensions.Logging.ILogger to write the message to.</param>
        /// <param name="logLevel">The logging level to log the message on.</param>
        /// <param name="message">The message to log.</param>
        private static void LogMessage(this ILogger logger, LogLevel logLevel, string message)
        {
            // Checking first avoids building the formatted state for disabled levels; Log itself
            // would also filter, but only after that work.
            if (logger.IsEnabled(logLevel))
                 logger.Log(logLevel, message);
        }

        /// <inheritdoc cref="LogMessage(ILogger, LogLevel, string)" />
        private static void LogMessage<T0>(this ILogger logger, LogLevel logLevel, string message, T0 arg0)
        {
            // The generic arguments are passed through unboxed up to this call. The check keeps
            // value-type arguments from being boxed when the level is off.
            if (logger.IsEnabled(logLevel))
                logger.Log(logLevel, message, arg0);
        }

        /// <inheritdoc cref="LogMessage(ILogger, LogLevel, string)" />
        private static void LogMessage<T0, T1>(this ILogger logger, LogLevel logLevel, string message, T0 arg0, T1 arg1)
        {
            // This follows the same rule as the one-argument form: nothing is formatted or boxed
            // unless the level is enabled.
            if (logger.IsEnabled(logLevel))
                logger.Log(logLevel, message, arg0, arg1);
        }

        /// <inheritdoc cref="LogMessage(ILogger, LogLevel, string)" />
        private static void LogMessage<T0, T1, T2>(this ILogger logger, LogLevel logLevel, string message, T0 arg0, T1 arg1, T2 arg2)
        {
            // Three arguments take the same enabled-first path.
            if (logger.IsEnabled(logLevel))
                logger.Log(logLevel, message, arg0, arg1, arg2);
        }

        /// <inheritdoc cref="LogMessage(ILogger, LogLevel, string)" />
        private static void LogMessage<T0, T1, T2, T3>(this ILogger logger, LogLevel logLevel, string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            // Four arguments is the largest form provided; callers needing more fall back to the
            // obsolete params overloads.
            if (logger.IsEnabled(logLevel))
                logger.Log(logLevel, message, arg0, arg1, arg2, arg3);
        }
    }

    /// <summary>
    /// These helpers make a null token yield null rather than throwing, which lets MethodExit
    /// accept a missing token.
    /// </summary>
    internal static class TokenExtensions
    {
        /// <summary>
        /// This returns null for a null token, so the log placeholder receives null instead of an
        /// id.
        /// </summary>
        public static short? GetTokenId(this TimerToken token) => token?.TokenId;
        /// <summary>
        /// End is called only on a non-null token. Its tick count is turned into milliseconds by
        /// the caller, for example 15000 ticks gives 1.5 ms.
        /// </summary>
        public static long? EndOrNull(this TimerToken token) => token?.End();
        /// <summary>
        /// This is the same null-tolerant id lookup for query tokens.
        /// </summary>
        public static short? GetTokenId(this QueryToken token) => token?.TokenId;
    }
}
