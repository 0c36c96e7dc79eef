using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using NLog;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.RalreRa.Business.MetadataBindingObjects.Logging
{
    /// <summary>
    /// NLog based log service handed to metadata binding handlers.
    /// </summary>
    public class MetadataBindingHandlerLogService : ILogService, IDisposable
    {
        /// <summary>
        /// Name of the NLog logger used by CreateMetadataBindingHandlerLogService, so handler
        /// output can be routed or filtered by this name in the NLog configuration.
        /// </summary>
        public static readonly string LoggerName = "MetadataBindingHandler";
        private NLog.Logger _logger;
        /// <summary>
        /// Passed to NLog as the wrapper type, so NLog skips this class's frames when it works out
        /// the calling site of a log entry.
        /// </summary>
        private Type _loggerType;
        /// <summary>
        /// Once set by Dispose, every log call becomes a no-op; the NLog logger itself is not
        /// released here.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// NLog Logger wrapper through DI
        /// </summary>
        public static ILogService CreateMetadataBindingHandlerLogService()
        {
            return Create(MetadataBindingHandlerLogService.LoggerName);
        }

        /// <summary>
        /// NLog Logger wrapper through DI
        /// </summary>
        public static ILogService Create(string loggerName)
        {
            // Every call builds a new wrapper, but LogManager.GetLogger hands back the logger
            // registered for that name, so all wrappers with one name share its level settings.
            return new MetadataBindingHandlerLogService(LogManager.GetLogger(loggerName));
        }

        /// <summary>
        /// Private so that instances are only made through Create, which always supplies a logger
        /// from LogManager.
        /// </summary>
        private MetadataBindingHandlerLogService(Logger logger)
        {
            _logger = logger;
            _loggerType = typeof(MetadataBindingHandlerLogService);
        }

        #region Trace methods

        /// <summary>
        /// Logs the specified log function at the trace level.
        /// </summary>
        /// <param name="logFunc">The log function.</param>
        public void Trace(Func<String> logFunc)
        {
            this.Log(LogLevel.Trace, logFunc);
        }

        /// <summary>
        /// Logs the specified message at the trace level.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods", Justification = "Following log4net."), SuppressMessage("IDisposableAnalyzers.Correctness", "IDISP009:Dispose member.", Justification = "This is the dispose"), SuppressMessage("System.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(System.String,System.String)", Justification = "This is the only way to inject custom Logic Service entry category."), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "by design."), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "by design.")]
        public void Trace(String message, params object[] args)
        {
            this.Log(LogLevel.Trace, message, args);
        }

        /// <summary>
        /// Logs the specified message and exception at the trace level.
        /// </summary>
        public void TraceException(String message, Exception exception)
        {
            this.Log(LogLevel.Trace, message, exception);
        }

        /// <summary>
        /// Logs the specified name value pair at the trace level.
        /// </summary>
        public void TraceVariables(String name, Object value)
        {
            // The lambda defers rendering the variables until Log has confirmed the level is
            // enabled, so a disabled level costs no string building.
            this.Log(
                LogLevel.Trace,                
                () => RenderHelper.RenderVariables(LogLevel.Trace, name, value));
        }

        /// <summary>
        /// Logs the specified name value pairs at the trace level.
        /// </summary>
        public void TraceVariables(String[] names, Object[] values)
        {
            this.Log(
                LogLevel.Trace,                
                () => RenderHelper.RenderVariables(LogLevel.Trace, names, values));
        }
        #endregion

        #region Debug methods

        /// <summary>
        /// Logs the specified log function at the debug level.
        /// </summary>
        /// <param name="logFunc">The log function.</param>
        public void Debug(Func<String> logFunc)
        {
            this.Log(LogLevel.Debug, logFunc);
        }

        /// <summary>
        /// Logs the specified message at the debug level.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods", Justification = "Following log4net."), SuppressMessage("IDisposableAnalyzers.Correctness", "IDISP009:Dispose member.", Justification = "This is the dispose"), SuppressMessage("System.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(System.String,System.String)", Justification = "This is the only way to inject custom Logic Service entry category."), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "by design."), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "by design.")]
        public void Debug(String message, params object[] args)
        {
            this.Log(LogLevel.Debug, message, args);
        }

        /// <summary>
        /// Logs the specified message and exception at the debug level.
        /// </summary>
        public void DebugException(String message, Exception exception)
        {
            this.Log(LogLevel.Debug, message, exception);
        }

        /// <summary>
        /// Logs the specified name value pair at the debug level.
        /// </summary>
        public void DebugVariables(String name, Object value)
        {
            this.Log(
                LogLevel.Debug,
                () => RenderHelper.RenderVariables(LogLevel.Debug, name, value));
        }

        /// <summary>
        /// Logs the specified name value pairs at the debug level.
        /// </summary>
        public void DebugVariables(String[] names, Object[] values)
        {
            this.Log(
                LogLevel.Debug,
                () => RenderHelper.RenderVariables(LogLevel.Debug, names, values));
        }
        #endregion

        #region Info methods

        /// <summary>
        /// Logs the specified log function at the info level.
        /// </summary>
        /// <param name="logFunc">The log function.</param>
        public void Info(Func<String> logFunc)
        {
            this.Log(LogLevel.Info, logFunc);
        }

        /// <summary>
        /// Logs the specified message at the info level.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods", Justification = "Following log4net."), SuppressMessage("IDisposableAnalyzers.Correctness", "IDISP009:Dispose member.", Justification = "This is the dispose"), SuppressMessage("System.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(System.String,System.String)", Justification = "This is the only way to inject custom Logic Service entry category."), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "by design."), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "by design.")]
        public void Info(String message, params object[] args)
        {
            this.Log(LogLevel.Info, message, args);
        }

        /// <summary>
        /// Logs the specified message and exception at the info level.
        /// </summary>
        public void InfoException(String message, Exception exception)
        {
            this.Log(LogLevel.Info, message, exception);
        }

        /// <summary>
        /// Logs the specified name value pair at the info level.
        /// </summary>
        public void InfoVariables(String name, Object value)
        {
            this.Log(
                LogLevel.Info,
                () => RenderHelper.RenderVariables(LogLevel.Info, name, value));
        }

        /// <summary>
        /// Logs the specified name value pairs at the info level.
        /// </summary>
        public void InfoVariables(String[] names, Object[] values)
        {
            this.Log(
                LogLevel.Info,
                () => RenderHelper.RenderVariables(LogLevel.Info, names, values));
        }
        #endregion

        #region Warn methods

        /// <summary>
        /// Logs the specified log function at the warn level.
        /// </summary>
        /// <param name="logFunc">The log function.</param>
        public void Warn(Func<String> logFunc)
        {
            this.Log(LogLevel.Warn, logFunc);
        }

        /// <summary>
        /// Logs the specified message at the warn level.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods", Justification = "Following log4net."), SuppressMessage("IDisposableAnalyzers.Correctness", "IDISP009:Dispose member.", Justification = "This is the dispose"), SuppressMessage("System.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(System.String,System.String)", Justification = "This is the only way to inject custom Logic Service entry category."), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "by design."), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "by design.")]
        public void Warn(String message, params object[] args)
        {
            this.Log(LogLevel.Warn, message, args);
        }

        /// <summary>
        /// Logs the specified message and exception at the warn level.
        /// </summary>
        public void WarnException(String message, Exception exception)
        {
            this.Log(LogLevel.Warn, message, exception);
        }

        /// <summary>
        /// Logs the specified name value pair at the warn level.
        /// </summary>
        public void WarnVariables(String name, Object value)
        {
            this.Log(
                LogLevel.Warn,
                () => RenderHelper.RenderVariables(LogLevel.Warn, name, value));
        }

        /// <summary>
        /// Logs the specified name value pairs at the warn level.
        /// </summary>
        public void WarnVariables(String[] names, Object[] values)
        {
            this.Log(
                LogLevel.Warn,
                () => RenderHelper.RenderVariables(LogLevel.Warn, names, values));
        }
        #endregion

        #region Error methods

        /// <summary>
        /// Logs the specified log function at the error level.
        /// </summary>
        /// <param name="logFunc">The log function.</param>
        public void Error(Func<String> logFunc)
        {
            this.Log(LogLevel.Error, logFunc);
        }

        /// <summary>
        /// Logs the specified message at the error level.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods", Justification = "Following log4net."), SuppressMessage("IDisposableAnalyzers.Correctness", "IDISP009:Dispose member.", Justification = "This is the dispose"), SuppressMessage("System.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(System.String,System.String)", Justification = "This is the only way to inject custom Logic Service entry category."), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "by design."), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "by design.")]
        public void Error(String message, params object[] args)
        {
            this.Log(LogLevel.Error, message, args);
        }

        /// <summary>
        /// Logs the specified message and exception at the error level.
        /// </summary>
        public void ErrorException(String message, Exception exception)
        {
            this.Log(LogLevel.Error, message, exception);
        }

        /// <summary>
        /// Logs the specified name value pair at the error level.
        /// </summary>
        public void ErrorVariables(String name, Object value)
        {
            this.Log(
                 LogLevel.Error,
                () => RenderHelper.RenderVariables(LogLevel.Error, name, value));
        }

        /// <summary>
        /// Logs the specified name value pairs at the error level.
        /// </summary>
        public void ErrorVariables(String[] names, Object[] values)
        {
            this.Log(
                 LogLevel.Error,
                () => RenderHelper.RenderVariables(LogLevel.Error, names, values));
        }
        #endregion

        #region Fatal methods

        /// <summary>
        /// Logs the specified log function at the fatal level.
        /// </summary>
        /// <param name="logFunc">The log function.</param>
        public void Fatal(Func<String> logFunc)
        {
            this.Log(LogLevel.Fatal, logFunc);
        }

        /// <summary>
        /// Logs the specified message at the fatal level.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods", Justification = "Following log4net."), SuppressMessage("IDisposableAnalyzers.Correctness", "IDISP009:Dispose member.", Justification = "This is the dispose"), SuppressMessage("System.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(System.String,System.String)", Justification = "This is the only way to inject custom Logic Service entry category."), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "by design."), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "by design.")]
        public void Fatal(String message, params object[] args)
        {
            this.Log(LogLevel.Fatal, message, args);
        }

        /// <summary>
        /// Logs the specified message and exception at the fatal level.
        /// </summary>
        public void FatalException(String message, Exception exception)
        {
            this.Log(LogLevel.Fatal, message, exception);
        }

        /// <summary>
        /// Logs the specified name value pair at the fatal level.
        /// </summary>
        public void FatalVariables(String name, Object value)
        {
            this.Log(
                 LogLevel.Fatal,
                () => RenderHelper.RenderVariables(LogLevel.Fatal, name, value));
        }

        /// <summary>
        /// Logs the specified name value pairs at the fatal level.
        /// </summary>
        public void FatalVariables(String[] names, Object[] values)
        {
            this.Log(
                 LogLevel.Fatal,
                () => RenderHelper.RenderVariables(LogLevel.Fatal, names, values));
        }
        #endregion

        public void Dispose()
        {
            // Only raises the flag; calls made after this are dropped silently and do not throw.
            this._isDisposed = true;
        }

        /// <summary>
        /// Gates every Log overload, so the logger is never queried after Dispose or for a null
        /// level.
        /// </summary>
        private bool IsEnabledFor(LogLevel logLevel)
        {
            if (this._isDisposed)
            {
                return false;
            }
            // A null level counts as disabled rather than being passed on to NLog.
            if (logLevel == null)
            {
                return false;
            }
            return this._logger.IsEnabled(logLevel);
        }

        private void Log(LogLevel logLevel, Func<String> logFunc)
        {
            if (!IsEnabledFor(logLevel))
            {
                return;
            }
            // logFunc is only invoked here, after the level check, so callers can put expensive
            // message building inside it.
            var logEvent = LogEventInfo.Create(logLevel, this._logger.Name, logFunc());
            this._logger.Log(this._loggerType, logEvent);
        }

        private void Log(LogLevel logLevel, String message, params object[] args)
        {
            if (!IsEnabledFor(logLevel))
            {
                return;
            }
            String formattedMessage = message;
            // String.Format runs only when arguments are given, so a message with literal braces
            // and no arguments is logged as is. With arguments, a message whose placeholders do
            // not match them makes String.Format throw a FormatException to the caller.
            if (args.Length > 0)
            {
                // Uses the current culture, unlike the exception overload below, which formats
                // with the invariant culture.
                formattedMessage = String.Format(message, args);
            }
            var logEvent = LogEventInfo.Create(logLevel, this._logger.Name, formattedMessage);
            this._logger.Log(this._loggerType, logEvent);
        }

        private void Log(LogLevel logLevel, String message, Exception exception)
        {
            if (!IsEnabledFor(logLevel))
            {
                return;
            }
            // The message is passed as the format string with no arguments, and the exception is
            // attached to the event so layouts can render it.
            var logEvent = LogEventInfo.Create(logLevel, this._logger.Name, exception, CultureInfo.InvariantCulture, message);
            this._logger.Log(this._loggerType, logEvent);
        }
    }
}
