using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using NLog;
using Dalvovia.Utilities.Logging.Common;
using Dalvovia.Utilities.Logging.Configuration;
using Dalvovia.Utilities.Logging.LogEvents;
using Dalvovia.Utilities.Logging.Extensions;
using Dalvovia.Utilities.Logging.Helpers;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.Utilities.Logging
{
    /// <summary>
    /// Logging service built on NLog loggers.
    /// </summary>
    public class LogService : ILogService
    {
        /// <summary>
        /// Every LogService shares this one instance, so a change made through any service's
        /// Configuration is seen by all of them.
        /// </summary>
        private static readonly LoggingConfiguration DefaultConfiguration = new LoggingConfiguration();

        /// <summary>
        /// The domain timer lives in static fields, so there is one per AppDomain. StartDomainTimer
        /// must run before any DomainTimerLap overload; otherwise these fields are null and the lap
        /// call throws NullReferenceException.
        /// </summary>
        private static ILogService _domainTimerLog;
        private static TimerToken _domainTimerCount;

        internal readonly LoggingConfiguration Configuration;
        internal readonly InternalLogger Logger;

        private const string DefaultExceptionMessage = "Error occurred: ";

        /// <summary>
        /// Starts the timer that will live for the period of the entire AppDomain.
        /// </summary>
        public static void StartDomainTimer()
        {
            // Calling StartDomainTimer again replaces both the logger and the token. Laps after
            // that are measured from the new start.
            _domainTimerLog = new LogService(NLog.LogManager.GetLogger("AppDomain.Timer"));
            _domainTimerCount = _domainTimerLog.TimerBegin();
        }

        /// <summary>
        /// Lap the current time in the timer will live for the period of the entire AppDomain.
        /// </summary>
        public static void DomainTimerLap()
        {
            _domainTimerLog.TimerLap(_domainTimerCount);
        }

        /// <summary>
        /// Lap the current time in the timer will live for the period of the entire AppDomain.
        /// </summary>
        public static void DomainTimerLap(string message)
        {
            _domainTimerLog.TimerLap(_domainTimerCount, message);
        }

        /// <summary>
        /// Lap the current time in the timer will live for the period of the entire AppDomain.
        /// </summary>
        public static void DomainTimerLap(Func<string> logFunc)
        {
            _domainTimerLog.TimerLap(_domainTimerCount, logFunc);
        }

        /// <summary>
        /// Creates the specified log with the given name
        /// </summary>
        public static ILogService Create(string loggerName = null)
        {
            // When logging is disabled, the name is never resolved and a null logger is returned.
            // Callers still get a usable ILogService that writes nothing.
            if (!LogManager.IsLoggingEnabled) return new LogService(NLog.LogManager.CreateNullLogger());
            // This resolves the assembly that called Create. Passing the assembly explicitly keeps
            // GetLoggerName from resolving its own caller, which would always be this assembly.
            if (loggerName == null) loggerName = GetLoggerName(Assembly.GetCallingAssembly());
            return new LogService(NLog.LogManager.GetLogger(loggerName));
        }

        /// <summary>
        /// Creates the specified log and infers the name based on the generic class parameter.
        /// </summary>
        public static ILogService Create<T>() where T : class
        {
            // The name is always non-null here, so no calling-assembly lookup happens on this
            // path.
            return Create(GetLoggerName<T>());
        }

        /// <summary>
        /// Creates the default log for the Service Event Log.
        /// </summary>
        public static ILogService CreateServiceEventLog()
        {
            return Create(Constants.ServiceEventLogLoggerName);
        }

        /// <summary>
        /// Creates the default log for unexpected errors.
        /// </summary>
        public static ILogService CreateUnexpectedError()
        {
            return Create(Constants.UnexpectedErrorLoggerName);
        }

        /// <summary>
        /// Given a type, gets the expected name for the LoggerName for this object.
        /// </summary>
        public static string GetLoggerName<T>()
        {
            // This uses the short type name without its namespace. Types with the same name in
            // different namespaces share one logger, and a generic type gets a name such as
            // "List`1".
            return typeof (T).Name;
        }

        /// <summary>
        /// Given an assembly, gets the expected name for the LoggerName for this object.
        /// </summary>
        public static string GetLoggerName(Assembly assembly = null)
        {
            // When no assembly is given, GetCallingAssembly is evaluated here. Called directly,
            // this gives the caller of GetLoggerName; called through Create, it would give this
            // assembly.
            if (assembly == null) assembly = Assembly.GetCallingAssembly();
            return assembly.GetName().Name;
        }

        /// <summary>
        /// The constructor is private, so instances come only from the static Create methods and
        /// StartDomainTimer.
        /// </summary>
        private LogService(Logger logger)
        {
            Configuration = DefaultConfiguration;
            // InternalLogger is given the shared configuration rather than a copy.
            Logger = new InternalLogger(logger, Configuration);
        }

        #region ILogService - Trace

        /// <summary>
        /// Logs a message as trace logging, that will be formatted via the given func. Use this method for messages that are expensive to render.
        /// </summary>
        public void Trace(Func<string> logFunc)
        {
            // The func is passed through unevaluated, so the message costs nothing to build unless
            // the Logger renders it.
            Logger.Log(LogLevel.Trace, logFunc);
        }

        /// <summary>
        /// Logs a message as trace logging. Use the generic overloads without params array to avoid boxing value types.
        /// </summary>
        [Obsolete("[V15] Use the \"Trace\" functions with generic parameters that don't do the data boxing.")]
        public void Trace(string message, params object[] args)
        {
            Logger.Log(LogLevel.Trace, message, args);
        }

        /// <summary>
        /// Logs a message as trace logging.
        /// </summary>
        public void Trace(string message)
        {
            Logger.Log(LogLevel.Trace, message);
        }

        /// <summary>
        /// Logs a message as trace logging.
        /// </summary>
        public void Trace<T0>(string message, T0 arg0)
        {
            Logger.Log(LogLevel.Trace, message, arg0);
        }

        /// <summary>
        /// Logs a message as trace logging.
        /// </summary>
        public void Trace<T0, T1>(string message, T0 arg0, T1 arg1)
        {
            Logger.Log(LogLevel.Trace, message, arg0, arg1);
        }

        /// <summary>
        /// Logs a message as trace logging.
        /// </summary>
        public void Trace<T0, T1, T2>(string message, T0 arg0, T1 arg1, T2 arg2)
        {
            Logger.Log(LogLevel.Trace, message, arg0, arg1, arg2);
        }

        /// <summary>
        /// Logs a message as trace logging.
        /// </summary>
        public void Trace<T0, T1, T2, T3>(string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            Logger.Log(LogLevel.Trace, message, arg0, arg1, arg2, arg3);
        }

        /// <summary>
        /// Logs an exception as trace logging.
        /// </summary>
        public void TraceException(Exception exception)
        {
            // This delegates to the message overload with the fixed "Error occurred: " prefix, so
            // every exception-only call gets the same text.
            TraceException(DefaultExceptionMessage, exception);
        }

        /// <summary>
        /// Logs an exception as trace logging.
        /// </summary>
        public void TraceException(Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            // The exception is written first and the variables follow as a separate entry at the
            // same level.
            TraceException(exception);
            TraceVariables(variables);
        }

        /// <summary>
        /// Logs an exception as trace logging.
        /// </summary>
        public void TraceException(string message, Exception exception)
        {
            Logger.Log(LogLevel.Trace, message, exception);
        }

        /// <summary>
        /// Logs a variable and value as trace logging.
        /// </summary>
        public void TraceVariables(string name, object value)
        {
            // Rendering sits inside a lambda, so name and value are only formatted if the Logger
            // evaluates it.
            Logger.Log(LogLevel.Trace, () => RenderHelper.RenderVariables(LogLevel.Trace, name, value));
        }

        /// <summary>
        /// Logs variables and values as trace logging.
        /// </summary>
        public void TraceVariables(string[] names, object[] values)
        {
            Logger.Log(LogLevel.Trace, () => RenderHelper.RenderVariables(LogLevel.Trace, names, values));
        }

        /// <summary>
        /// Logs a dictionary of variables as trace logging.
        /// </summary>
        public void TraceVariables(IEnumerable<KeyValuePair<string, object>> variables)
        {
            // The lambda captures the enumerable itself, not a snapshot. It is enumerated when
            // rendered, so changes made to it before then show up in the output.
            Logger.Log(LogLevel.Trace, () => RenderHelper.RenderVariables(LogLevel.Error, variables));
        }

        #endregion

        #region ILogService - Debug

        /// <summary>
        /// Logs a message as debug logging, that will be formatted via the given func. Use this method for messages that are expensive to render.
        /// </summary>
        public void Debug(Func<string> logFunc)
        {
            Logger.Log(LogLevel.Debug, logFunc);
        }

        /// <summary>
        /// Logs a message as debug logging. Use the generic overloads without params array to avoid boxing value types.
        /// </summary>
        [Obsolete("[V15] Use the \"Debug\" functions with generic parameters that don't do the data boxing.")]
        public void Debug(string message, params object[] args)
        {
            Logger.Log(LogLevel.Debug, message, args);
        }

        /// <summary>
        /// Logs a message as debug logging.
        /// </summary>
        public void Debug(string message)
        {
            Logger.Log(LogLevel.Debug, message);
        }

        /// <summary>
        /// Logs a message as debug logging.
        /// </summary>
        public void Debug<T0>(string message, T0 arg0)
        {
            Logger.Log(LogLevel.Debug, message, arg0);
        }

        /// <summary>
        /// Logs a message as debug logging.
        /// </summary>
        public void Debug<T0, T1>(string message, T0 arg0, T1 arg1)
        {
            Logger.Log(LogLevel.Debug, message, arg0, arg1);
        }

        /// <summary>
        /// Logs a message as debug logging.
        /// </summary>
        public void Debug<T0, T1, T2>(string message, T0 arg0, T1 arg1, T2 arg2)
        {
            Logger.Log(LogLevel.Debug, message, arg0, arg1, arg2);
        }

        /// <summary>
        /// Logs a message as debug logging.
        /// </summary>
        public void Debug<T0, T1, T2, T3>(string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            Logger.Log(LogLevel.Debug, message, arg0, arg1, arg2, arg3);
        }

        /// <summary>
        /// Logs an exception as debug logging.
        /// </summary>
        public void DebugException(Exception exception)
        {
            DebugException(DefaultExceptionMessage, exception);
        }

        /// <summary>
        /// Logs an exception with supporting variables as debug logging.
        /// </summary>
        public void DebugException(Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            DebugException(exception);
            DebugVariables(variables);
        }

        /// <summary>
        /// Logs an exception as debug logging.
        /// </summary>
        public void DebugException(string message, Exception exception)
        {
            Logger.Log(LogLevel.Debug, message, exception);
        }

        /// <summary>
        /// Logs a variable and value as debug logging.
        /// </summary>
        public void DebugVariables(string name, object value)
        {
            Logger.Log(LogLevel.Debug, () => RenderHelper.RenderVariables(LogLevel.Debug, name, value));
        }

        /// <summary>
        /// Logs variables and values as debug logging.
        /// </summary>
        public void DebugVariables(string[] names, object[] values)
        {
            Logger.Log(LogLevel.Debug, () => RenderHelper.RenderVariables(LogLevel.Debug, names, values));
        }

        /// <summary>
        /// Logs a dictionary of variables as debug logging.
        /// </summary>
        public void DebugVariables(IEnumerable<KeyValuePair<string, object>> variables)
        {
            Logger.Log(LogLevel.Debug, () => RenderHelper.RenderVariables(LogLevel.Error, variables));
        }

        #endregion

        #region ILogService - Info

        /// <summary>
        /// Logs a message as info logging, that will be formatted via the given func. Use this method for messages that are expensive to render.
        /// </summary>
        public void Info(Func<string> logFunc)
        {
            Logger.Log(LogLevel.Info, logFunc);
        }

        /// <summary>
        /// Logs a message as info logging. Use the generic overloads without params array to avoid boxing value types.
        /// </summary>
        [Obsolete("[V15] Use the \"Info\" functions with generic parameters that don't do the data boxing.")]
        public void Info(string message, params object[] args)
        {
            Logger.Log(LogLevel.Info, message, args);
        }

        /// <summary>
        /// Logs a message as info logging.
        /// </summary>
        public void Info(string message)
        {
            Logger.Log(LogLevel.Info, message);
        }

        /// <summary>
        /// Logs a message as info logging.
        /// </summary>
        public void Info<T0>(string message, T0 arg0)
        {
            Logger.Log(LogLevel.Info, message, arg0);
        }

        /// <summary>
        /// Logs a message as info logging.
        /// </summary>
        public void Info<T0, T1>(string message, T0 arg0, T1 arg1)
        {
            Logger.Log(LogLevel.Info, message, arg0, arg1);
        }

        /// <summary>
        /// Logs a message as info logging.
        /// </summary>
        public void Info<T0, T1, T2>(string message, T0 arg0, T1 arg1, T2 arg2)
        {
            Logger.Log(LogLevel.Info, message, arg0, arg1, arg2);
        }

        /// <summary>
        /// Logs a message as info logging.
        /// </summary>
        public void Info<T0, T1, T2, T3>(string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            Logger.Log(LogLevel.Info, message, arg0, arg1, arg2, arg3);
        }

        /// <summary>
        /// Logs an exception as info logging.
        /// </summary>
        public void InfoException(Exception exception)
        {
            InfoException(DefaultExceptionMessage, exception);
        }

        /// <summary>
        /// Logs an exception with supporting variables as info logging.
        /// </summary>
        public void InfoException(Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            InfoException(exception);
            InfoVariables(variables);
        }

        /// <summary>
        /// Logs an exception as info logging.
        /// </summary>
        public void InfoException(string message, Exception exception)
        {
            Logger.Log(LogLevel.Info, message, exception);
        }

        /// <summary>
        /// Logs a variable and value as info logging.
        /// </summary>
        public void InfoVariables(string name, object value)
        {
            Logger.Log(LogLevel.Info, () => RenderHelper.RenderVariables(LogLevel.Info, name, value));
        }

        /// <summary>
        /// Logs variables and values as info logging.
        /// </summary>
        public void InfoVariables(string[] names, object[] values)
        {
            Logger.Log(LogLevel.Info, () => RenderHelper.RenderVariables(LogLevel.Info, names, values));
        }

        /// <summary>
        /// Logs a dictionary of variables as info logging.
        /// </summary>
        public void InfoVariables(IEnumerable<KeyValuePair<string, object>> variables)
        {
            Logger.Log(LogLevel.Info, () => RenderHelper.RenderVariables(LogLevel.Error, variables));
        }

        #endregion

        #region ILogService - Warn

        /// <summary>
        /// Logs a message as warn logging, that will be formatted via the given func. Use this method for messages that are expensive to render.
        /// </summary>
        public void Warn(Func<string> logFunc)
        {
            Logger.Log(LogLevel.Warn, logFunc);
        }

        /// <summary>
        /// Logs a message as warn logging. Use the generic overloads without params array to avoid boxing value types.
        /// </summary>
        [Obsolete("[V15] Use the \"Warn\" functions with generic parameters that don't do the data boxing.")]
        public void Warn(string message, params object[] args)
        {
            Logger.Log(LogLevel.Warn, message, args);
        }

        /// <summary>
        /// Logs a message as warn logging.
        /// </summary>
        public void Warn(string message)
        {
            Logger.Log(LogLevel.Warn, message);
        }

        /// <summary>
        /// Logs a message as warn logging.
        /// </summary>
        public void Warn<T0>(string message, T0 arg0)
        {
            Logger.Log(LogLevel.Warn, message, arg0);
        }

        /// <summary>
        /// Logs a message as warn logging.
        /// </summary>
        public void Warn<T0, T1>(string message, T0 arg0, T1 arg1)
        {
            Logger.Log(LogLevel.Warn, message, arg0, arg1);
        }

        /// <summary>
        /// Logs a message as warn logging.
        /// </summary>
        public void Warn<T0, T1, T2>(string message, T0 arg0, T1 arg1, T2 arg2)
        {
            Logger.Log(LogLevel.Warn, message, arg0, arg1, arg2);
        }

        /// <summary>
        /// Logs a message as warn logging.
        /// </summary>
        public void Warn<T0, T1, T2, T3>(string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            Logger.Log(LogLevel.Warn, message, arg0, arg1, arg2, arg3);
        }

        /// <summary>
        /// Logs an exception as warn logging.
        /// </summary>
        public void WarnException(Exception exception)
        {
            WarnException(DefaultExceptionMessage, exception);
        }

        /// <summary>
        /// Logs an exception with supporting variables as warn logging.
        /// </summary>
        public void WarnException(Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            WarnException(exception);
            WarnVariables(variables);
        }

        /// <summary>
        /// Logs an exception as warn logging.
        /// </summary>
        public void WarnException(string message, Exception exception)
        {
            Logger.Log(LogLevel.Warn, message, exception);
        }

        /// <summary>
        /// Logs a variable and value as warn logging.
        /// </summary>
        public void WarnVariables(string name, object value)
        {
            Logger.Log(LogLevel.Warn, () => RenderHelper.RenderVariables(LogLevel.Warn, name, value));
        }

        /// <summary>
        /// Logs variables and values as warn logging.
        /// </summary>
        public void WarnVariables(string[] names, object[] values)
        {
            Logger.Log(LogLevel.Warn, () => RenderHelper.RenderVariables(LogLevel.Warn, names, values));
        }

        /// <summary>
        /// Logs a dictionary of variables as warn logging.
        /// </summary>
        public void WarnVariables(IEnumerable<KeyValuePair<string, object>> variables)
        {
            Logger.Log(LogLevel.Warn, () => RenderHelper.RenderVariables(LogLevel.Error, variables));
        }

        #endregion 

        #region ILogService - Error

        /// <summary>
        /// Logs a message as error logging, that will be formatted via the given func. Use this method for messages that are expensive to render.
        /// </summary>
        public void Error(Func<string> logFunc)
        {
            Logger.Log(LogLevel.Error, logFunc);
        }

        /// <summary>
        /// Logs a message as error logging. Use the generic overloads without params array to avoid boxing value types.
        /// </summary>
        [Obsolete("[V15] Use the \"Error\" functions with generic parameters that don't do the data boxing.")]
        public void Error(string message, params object[] args)
        {
            Logger.Log(LogLevel.Error, message, args);
        }

        /// <summary>
        /// Logs a message as error logging.
        /// </summary>
        public void Error(string message)
        {
            Logger.Log(LogLevel.Error, message);
        }

        /// <summary>
        /// Logs a message as error logging.
        /// </summary>
        public void Error<T0>(string message, T0 arg0)
        {
            Logger.Log(LogLevel.Error, message, arg0);
        }

        /// <summary>
        /// Logs a message as error logging.
        /// </summary>
        public void Error<T0, T1>(string message, T0 arg0, T1 arg1)
        {
            Logger.Log(LogLevel.Error, message, arg0, arg1);
        }

        /// <summary>
        /// Logs a message as error logging.
        /// </summary>
        public void Error<T0, T1, T2>(string message, T0 arg0, T1 arg1, T2 arg2)
        {
            Logger.Log(LogLevel.Error, message, arg0, arg1, arg2);
        }

        /// <summary>
        /// Logs a message as error logging.
        /// </summary>
        public void Error<T0, T1, T2, T3>(string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            Logger.Log(LogLevel.Error, message, arg0, arg1, arg2, arg3);
        }

        /// <summary>
        /// Logs an exception as error logging.
        /// </summary>
        public void ErrorException(Exception exception)
        {
            ErrorException(DefaultExceptionMessage, exception);
        }

        /// <summary>
        /// Logs an exception with supporting variables as error logging.
        /// </summary>
        public void ErrorException(Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            ErrorException(exception);
            ErrorVariables(variables);
        }

        /// <summary>
        /// Logs an exception as error logging.
        /// </summary>
        public void ErrorException(string message, Exception exception)
        {
            Logger.Log(LogLevel.Error, message, exception);
        }

        /// <summary>
        /// Logs a variable and value as error logging.
        /// </summary>
        public void ErrorVariables(string name, object value)
        {
            Logger.Log(LogLevel.Error, () => RenderHelper.RenderVariables(LogLevel.Error, name, value));
        }

        /// <summary>
        /// Logs variables and values as error logging.
        /// </summary>
        public void ErrorVariables(string[] names, object[] values)
        {
            Logger.Log(LogLevel.Error, () => RenderHelper.RenderVariables(LogLevel.Error, names, values));
        }

        /// <summary>
        /// Logs a dictionary of variables as error logging.
        /// </summary>
        public void ErrorVariables(IEnumerable<KeyValuePair<string, object>> variables)
        {
            Logger.Log(LogLevel.Error, () => RenderHelper.RenderVariables(LogLevel.Error, variables));
        }

        #endregion

        #region ILogService - Fatal

        /// <summary>
        /// Logs a message as fatal logging, that will be formatted via the given func. Use this method for messages that are expensive to render.
        /// </summary>
        public void Fatal(Func<string> logFunc)
        {
            Logger.Log(LogLevel.Fatal, logFunc);
        }

        /// <summary>
        /// Logs a message as fatal logging. Use the generic overloads without params array to avoid boxing value types.
        /// </summary>
        [Obsolete("[V15] Use the \"Fatal\" functions with generic parameters that don't do the data boxing.")]
        public void Fatal(string message, params object[] args)
        {
            Logger.Log(LogLevel.Fatal, message, args);
        }

        /// <summary>
        /// Logs a message as fatal logging.
        /// </summary>
        public void Fatal(string message)
        {
            Logger.Log(LogLevel.Fatal, message);
        }

        /// <summary>
        /// Logs a message as fatal logging.
        /// </summary>
        public void Fatal<T0>(string message, T0 arg0)
        {
            Logger.Log(LogLevel.Fatal, message, arg0);
        }

        /// <summary>
        /// Logs a message as fatal logging.
        /// </summary>
        public void Fatal<T0, T1>(string message, T0 arg0, T1 arg1)
        {
            Logger.Log(LogLevel.Fatal, message, arg0, arg1);
        }

        /// <summary>
        /// Logs a message as fatal logging.
        /// </summary>
        public void Fatal<T0, T1, T2>(string message, T0 arg0, T1 arg1, T2 arg2)
        {
            Logger.Log(LogLevel.Fatal, message, arg0, arg1, arg2);
        }

        /// <summary>
        /// Logs a message as fatal logging.
        /// </summary>
        public void Fatal<T0, T1, T2, T3>(string message, T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            Logger.Log(LogLevel.Fatal, message, arg0, arg1, arg2, arg3);
        }

        /// <summary>
        /// Logs an exception as fatal logging.
        /// </summary>
        public void FatalException(Exception exception)
        {
            FatalException(DefaultExceptionMessage, exception);
        }

        /// <summary>
        /// Logs an exception with supporting variables as fatal logging.
        /// </summary>
        public void FatalException(Exception exception, IEnumerable<KeyValuePair<string, object>> variables)
        {
            FatalException(exception);
            FatalVariables(variables);
        }

        /// <summary>
        /// Logs an exception as fatal logging.
        /// </summary>
        public void FatalException(string message, Exception exception)
        {
            Logger.Log(LogLevel.Fatal, message, exception);
        }

        /// <summary>
        /// Logs a variable and value as fatal logging.
        /// </summary>
        public void FatalVariables(string name, object value)
        {
            Logger.Log(LogLevel.Fatal, () => RenderHelper.RenderVariables(LogLevel.Fatal, name, value));
        }

        /// <summary>
        /// Logs variables and values as fatal logging.
        /// </summary>
        public void FatalVariables(string[] names, object[] values)
        {
            Logger.Log(LogLevel.Fatal, () => RenderHelper.RenderVariables(LogLevel.Fatal, names, values));
        }

        /// <summary>
        /// Logs a dictionary of variables as fatal logging.
        /// </summary>
        public void FatalVariables(IEnumerable<KeyValuePair<string, object>> variables)
        {
            Logger.Log(LogLevel.Fatal, () => RenderHelper.RenderVariables(LogLevel.Error, variables));
        }

        #endregion
        
        #region ILogService Timer
        
        /// <summary>
        /// Logs the start of a timer instance.
        /// </summary>
        public TimerToken TimerBegin()
        {
            // The token is created before the begin entry is written, so its start time comes
            // before the logging cost.
            var token = new TimerToken();
            // The cast to string picks the string overload of LogTimer; a bare null would be
            // ambiguous with the Func overload.
            Logger.LogTimer((string)null, "TimerBegin", token.GetTokenId());
            return token;
        }

        /// <summary>
        /// Logs the start of a timer instance.
        /// </summary>
        public TimerToken TimerBegin(string message)
        {
            var token = new TimerToken();
            Logger.LogTimer(message, "TimerBegin", token.GetTokenId());
            return token;
        }

        /// <summary>
        /// Logs the start of a timer instance.
        /// </summary>
        public TimerToken TimerBegin(Func<string> logFunc)
        {
            var token = new TimerToken();
            Logger.LogTimer(logFunc, "TimerBegin", token.GetTokenId());
            return token;
        }

        /// <summary>
        /// Laps the current time in the timer and logs found values.
        /// </summary>
        public void TimerLap(TimerToken token)
        {
            // The named argument selects the string overload over the Func overload for a null
            // message.
            TimerLap(token, message: null);
        }

        /// <summary>
        /// Laps the current time in the timer and logs found values.
        /// </summary>
        public void TimerLap(TimerToken token, string message)
        {
            // Lap is evaluated as an argument before LogTimer runs, so the logged lap excludes the
            // time spent writing this entry.
            Logger.LogTimer(message, "TimerLap", token.GetTokenId(), token.Lap());
        }

        /// <summary>
        /// Laps the current time in the timer and logs found values.
        /// </summary>
        public void TimerLap(TimerToken token, Func<string> logFunc)
        {
            Logger.LogTimer(logFunc, "TimerLap", token.GetTokenId(), token.Lap());
        }

        /// <summary>
        /// End the current timer and log found values.
        /// </summary>
        public void TimerEnd(TimerToken token)
        {
            TimerEnd(token, message: null);
        }

        /// <summary>
        /// End the current timer and log found values.
        /// </summary>
        public void TimerEnd(TimerToken token, string message)
        {
            // A null token is ignored here, so TimerEnd can be called unconditionally. TimerLap
            // has no such check.
            if (token == null) return;
            // When laps were taken, a final lap entry is written before the end entry, and it
            // carries the same message. One TimerEnd call therefore produces two entries.
            if (token.IsLapped) TimerLap(token, message);
            // End is evaluated after the extra lap, so the total includes the time taken to write
            // that lap.
            Logger.LogTimer(message, "TimerEnd", token.GetTokenId(), token.End());
        }

        /// <summary>
        /// End the current timer and log found values.
        /// </summary>
        public void TimerEnd(TimerToken token, Func<string> logFunc)
        {
            if (token == null) return;
            if (token.IsLapped) TimerLap(token, logFunc);
            Logger.LogTimer(logFunc, "TimerEnd", token.GetTokenId(), token.End());
        }

        #endregion
        
        #region ILogService Method

        /// <summary>
        /// Logs the entering of an object's method, while still supporting logging entire objects.
        /// </summary>
        public TimerToken MethodEnter(bool createTimer = false)
        {
            // The token stays null unless createTimer is true, and null is what gets returned.
            // Callers hand it back to MethodExit, where null means no timer-end entry.
            TimerToken token = null;
            if (createTimer) token = new TimerToken();
            Logger.LogMethod("MethodEnter", null, token.GetTokenId());
            return token;
        }

        /// <summary>
        /// Logs the entering of an object's method, while still supporting logging entire objects.
        /// </summary>
        public TimerToken MethodEnter(string name, object value, bool createTimer = false)
        {
            TimerToken token = null;
            if (createTimer) token = new TimerToken();
            // Variables are rendered using Configuration.MethodLogLevel, not a fixed level.
            Logger.LogMethod("MethodEnter", () => RenderHelper.RenderVariables(Configuration.MethodLogLevel, name, value), token.GetTokenId());
            return token;
        }

        /// <summary>
        /// Logs the entering of an object's method, while still supporting logging entire objects.
        /// </summary>
        public TimerToken MethodEnter(string[] names, object[] values, bool createTimer = false)
        {
            TimerToken token = null;
            if (createTimer) token = new TimerToken();
            Logger.LogMethod("MethodEnter", () => RenderHelper.RenderVariables(Configuration.MethodLogLevel, names, values), token.GetTokenId());
            return token;
        }

        /// <summary>
        /// Logs the entering of an object's method with a dictionary of variables.
        /// </summary>
        public TimerToken MethodEnter(IEnumerable<KeyValuePair<string, object>> logVariables, bool createTimer = false)
        {
            TimerToken token = null;
            if (createTimer) token = new TimerToken();
            Logger.LogMethod("MethodEnter", () => RenderHelper.RenderVariables(Configuration.MethodLogLevel, logVariables), token.GetTokenId());
            return token;
        }

        /// <summary>
        /// Logs the exiting of an object's method.
        /// </summary>
        public void MethodExit(TimerToken token = null)
        {
            // The end value is taken once and shared by the method-exit and timer-end entries, so
            // both report the same duration.
            var end = token.EndOrNull();
            Logger.LogMethod("MethodExit", null, token.GetTokenId(), end);
            // A timer-end entry is written only when a token was supplied.
            if (token != null) Logger.LogTimer((string)null, "TimerEnd", token.GetTokenId(), end);
        }

        /// <summary>
        /// Logs the exiting of an object's method with a outName and outValue.
        /// </summary>
        public void MethodExit(string outName, object outValue, TimerToken token = null)
        {
            var end = token.EndOrNull();
            Logger.LogMethod("MethodExit", () => RenderHelper.RenderVariables(Configuration.MethodLogLevel, outName, outValue), token.GetTokenId(), end);
            if (token != null) Logger.LogTimer((string)null, "TimerEnd", token.GetTokenId(), end);
        }

        /// <summary>
        /// Logs the exiting of an object's method with outNames and outValues.
        /// </summary>
        public void MethodExit(string[] outNames, object[] outValues, TimerToken token = null)
        {
            var end = token.EndOrNull();
            Logger.LogMethod("MethodExit", () => RenderHelper.RenderVariables(Configuration.MethodLogLevel, outNames, outValues), token.GetTokenId(), end);
            if (token != null) Logger.LogTimer((string)null, "TimerEnd", token.GetTokenId(), end);
        }

        /// <summary>
        /// Logs the exiting of an object's method.
        /// </summary>
        public void MethodExit(object returnValue, TimerToken token = null)
        {
            // Only the token is used here; the exit entry carries no rendered variables.
            var end = token.EndOrNull();
            Logger.LogMethod("MethodExit", null, token.GetTokenId(), end);
            if (token != null) Logger.LogTimer((string)null, "TimerEnd", token.GetTokenId(), end);
        }

        /// <summary>
        /// Logs the exiting of an object's method with a outName and outValue.
        /// </summary>
        public void MethodExit(object returnValue, string outName, object outValue, TimerToken token = null)
        {
            var end = token.EndOrNull();
            Logger.LogMethod("MethodExit", () => RenderHelper.RenderVariables(Configuration.MethodLogLevel, outName, outValue), token.GetTokenId(), end);
            if (token != null) Logger.LogTimer((string)null, "TimerEnd", token.GetTokenId(), end);
        }

        /// <summary>
        /// Logs the exiting of an object's method with a outName and outValue.
        /// </summary>
        public void MethodExit(object returnValue, string[] outNames, object[] outValues, TimerToken token = null)
        {
            var end = token.EndOrNull();
            Logger.LogMethod("MethodExit", () => RenderHelper.RenderVariables(Configuration.MethodLogLevel, outNames, outValues), token.GetTokenId(), end);
            if (token != null) Logger.LogTimer((string)null, "TimerEnd", token.GetTokenId(), end);
        }

        #endregion

        #region ILogService Query

        /// <summary>
        /// Creates the token for a query the caller is about to start.
        /// </summary>
        public QueryToken QueryBegin(string comment, string query)
        {
            // Nothing is logged at the start of a query. The token only records the start time and
            // an id, and everything is written in QueryEnd.
            return new QueryToken(comment, query);
        }

        /// <summary>
        /// log the end of a caller completed a query.
        /// </summary>
        public void QueryEnd(QueryToken token)
        {
            // A null token is ignored, so QueryEnd can be called unconditionally.
            if (token == null) return;
            // The duration is taken once, so the query and timer entries report the same number of
            // ticks. One tick is 100 ns, so 25,000,000 ticks is 2.5 s.
            var endTicks = token.End();
            // Parameters and AffectedRows are read here, so the caller must set them on the token
            // before calling QueryEnd. The parameters are rendered lazily, inside the lambda.
            Logger.LogQuery(token.Comment, "QueryEnd", token.Query, () => RenderHelper.RenderParameters(token.Parameters), token.AffectedRows, token.GetTokenId(), endTicks);
            // A timer entry with the same comment and id follows the query entry, so query
            // durations also appear alongside the timer output.
            Logger.LogTimer(token.Comment, "QueryEnd", token.GetTokenId(), endTicks);
        }

        #endregion

        #region ILogService Dump

        /// <summary>
        /// Synchronously log the named data that may be interpretted after (i.e. XML and JSON).
        /// </summary>
        /// <returns>The operation.</returns>
        /// <param name="name">Name (without the extention).</param>
        /// <param name="data">Data.</param>
        public void DumpXml(string name, string data)
        {
            // The final false flag is passed with string data; the stream overloads below pass
            // true.
            Logger.LogDump(name, data, false);
        }

        /// <summary>
        /// Asynchronously log the named data that may be interpretted after (i.e. XML and JSON).
        /// </summary>
        /// <returns>The operation.</returns>
        /// <param name="name">Name (without the extention).</param>
        /// <param name="data">Data.</param>
        public Task DumpXmlAsync(string name, string data)
        {
            return Logger.LogDumpAsync(name, data, false);
        }

        /// <summary>
        /// Synchronously log the named data streams that may be interpretted after.
        /// </summary>
        /// <returns>The operation.</returns>
        /// <param name="names">Names.</param>
        /// <param name="data">Data.</param>
        public void DumpXml(IEnumerable<string> names, IEnumerable<string> data)
        {
            // Input that is already an array is used as is; anything else is materialized once, so
            // a lazy sequence is enumerated only one time.
            var nameArray = names as string[] ?? names.ToArray();
            var dataArray = data as string[] ?? data.ToArray();

            // The loop is driven by the number of names. If data has fewer items, indexing throws
            // IndexOutOfRangeException; extra data items are ignored.
            for (var i = 0; i < nameArray.Length; i++)
                Logger.LogDump(nameArray[i], dataArray[i], false);
        }

        /// <summary>
        /// Asynchronously log the named data streams that may be interpretted after.
        /// </summary>
        /// <returns>The operation.</returns>
        /// <param name="names">Names.</param>
        /// <param name="data">Data.</param>
        public async Task DumpXmlAsync(IEnumerable<string> names, IEnumerable<string> data)
        {
            var nameArray = names as string[] ?? names.ToArray();
            var dataArray = data as string[] ?? data.ToArray();

            var taskList = new List<Task>();
            // All dumps start before any is awaited, so they can run concurrently. If the counts
            // differ, the same index rule as the synchronous version applies.
            for (var i = 0; i < nameArray.Length; i++)
                taskList.Add(Logger.LogDumpAsync(nameArray[i], dataArray[i], false));

            // WhenAll waits for every dump. If one fails, the returned task faults only after all
            // have finished.
            await Task.WhenAll(taskList);
        }

        /// <summary>
        /// Synchronously log the named data that may be interpretted after (i.e. XML and JSON), via Streams.
        /// </summary>
        /// <returns>The operation.</returns>
        /// <param name="name">Name (without the extention).</param>
        /// <param name="stream">Stream</param>
        public void DumpXml(string name, System.IO.Stream stream)
        {
            // The stream variant passes true where the string variants pass false.
            Logger.LogDump(name, stream, true);
        }

        /// <summary>
        /// Asynchronously log the named data that may be interpretted after (i.e. XML and JSON), via Streams.
        /// </summary>
        /// <returns>The operation.</returns>
        /// <param name="name">Name (without the extention).</param>
        /// <param name="stream">Stream</param>
        public Task DumpXmlAsync(string name, System.IO.Stream stream)
        {
            return Logger.LogDumpAsync(name, stream, true);
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property forwards to the InternalLogger, which holds the value for this instance.
        /// </summary>
        public string EntityName {
            get { return Logger.EntityName; }
            set { Logger.EntityName = value; }
        }

        /// <summary>
        /// This property forwards to the InternalLogger, which holds the value for this instance.
        /// </summary>
        public string LogDirectory
        {
            get { return Logger.LogDirectory; }
            set { Logger.LogDirectory = value; }
        }

        #endregion
    }
}
