/*
 * Bridges two logging interfaces of the same name: the plugin SDK one it implements and the server
 * one it holds. The wrapper keeps no state besides that one reference. It adds no filtering,
 * formatting or level checks, so what is written, and at which level, is decided wholly by the
 * server service and its logger configuration.
 */
using System;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Plugins.Host
{
    /// <summary>
    /// Logging service handed to plugins; every call is passed on to a server log service that
    /// writes through the write-metadata plugin logger.
    /// </summary>
    public class PluginLogService : ILogService
    {
        /// <summary>
        /// Fully qualified because the unqualified ILogService in this file is the SDK interface
        /// this class implements.
        /// </summary>
        private readonly Dalvovia.Utilities.Logging.ILogService _logService;

        /// <summary>
        /// Private, so instances come only from the factory below and always wrap a service built
        /// for that logger.
        /// </summary>
        private PluginLogService(Dalvovia.Utilities.Logging.ILogService logService)
        {
            // A null server service fails here at construction rather than on the first log call.
            _logService = logService ?? throw new ArgumentNullException(nameof(logService));
        }

        /// <summary>
        /// Creates a log service on the logger named by Constants.WriteMetadataPluginLogLoggerName.
        /// </summary>
        public static ILogService CreateWriteMetadataPluginLogService()
        {
            // Each call builds a new wrapper and asks the server for a log service by name;
            // WriteMetadataContext calls this once for each context it constructs.
            return new PluginLogService(Dalvovia.Utilities.Logging.LogService.Create(Constants.WriteMetadataPluginLogLoggerName));
        }

        /// <summary>
        /// The delegate is handed on without being invoked here, so whether and when the message
        /// text is built is left to the server service.
        /// </summary>
        public void Trace(Func<string> logFunc)
        {
            _logService.Trace(logFunc);
        }

        /// <summary>
        /// The format string and argument array are passed on as received; no formatting happens in
        /// this class.
        /// </summary>
        public void Trace(string message, params object[] args)
        {
            _logService.Trace(message, args);
        }

        /// <summary>
        /// The exception goes on as it is, including a null one; this class does not look at it.
        /// </summary>
        public void TraceException(string message, Exception exception)
        {
            _logService.TraceException(message, exception);
        }

        public void TraceVariables(string name, object value)
        {
            _logService.TraceVariables(name, value);
        }

        /// <summary>
        /// The two arrays go on together; any pairing of names with values by position is done by
        /// the server service.
        /// </summary>
        public void TraceVariables(string[] names, object[] values)
        {
            _logService.TraceVariables(names, values);
        }

        public void Debug(Func<string> logFunc)
        {
            _logService.Debug(logFunc);
        }

        public void Debug(string message, params object[] args)
        {
            _logService.Debug(message, args);
        }

        public void DebugException(string message, Exception exception)
        {
            _logService.DebugException(message, exception);
        }

        public void DebugVariables(string name, object value)
        {
            _logService.DebugVariables(name, value);
        }

        public void DebugVariables(string[] names, object[] values)
        {
            _logService.DebugVariables(names, values);
        }

        /// <summary>
        /// Each level from Trace to Fatal has the same five overloads, each forwarding to its
        /// counterpart, so a new overload means one more forwarding method for every level here.
        /// </summary>
        public void Info(Func<string> logFunc)
        {
            _logService.Info(logFunc);
        }

        public void Info(string message, params object[] args)
        {
            _logService.Info(message, args);
        }

        public void InfoException(string message, Exception exception)
        {
            _logService.InfoException(message, exception);
        }

        public void InfoVariables(string name, object value)
        {
            _logService.InfoVariables(name, value);
        }

        public void InfoVariables(string[] names, object[] values)
        {
            _logService.InfoVariables(names, values);
        }

        public void Warn(Func<string> logFunc)
        {
            _logService.Warn(logFunc);
        }

        public void Warn(string message, params object[] args)
        {
            _logService.Warn(message, args);
        }

        public void WarnException(string message, Exception exception)
        {
            _logService.WarnException(message, exception);
        }

        public void WarnVariables(string name, object value)
        {
            _logService.WarnVariables(name, value);
        }

        public void WarnVariables(string[] names, object[] values)
        {
            _logService.WarnVariables(names, values);
        }

        public void Error(Func<string> logFunc)
        {
            _logService.Error(logFunc);
        }

        public void Error(string message, params object[] args)
        {
            _logService.Error(message, args);
        }

        public void ErrorException(string message, Exception exception)
        {
            _logService.ErrorException(message, exception);
        }

        public void ErrorVariables(string name, object value)
        {
            _logService.ErrorVariables(name, value);
        }

        public void ErrorVariables(string[] names, object[] values)
        {
            _logService.ErrorVariables(names, values);
        }

        /// <summary>
        /// Fatal is forwarded like every other level; this class does not stop or change anything
        /// after a fatal entry.
        /// </summary>
        public void Fatal(Func<string> logFunc)
        {
            _logService.Fatal(logFunc);
        }

        public void Fatal(string message, params object[] args)
        {
            _logService.Fatal(message, args);
        }

        public void FatalException(string message, Exception exception)
        {
            _logService.FatalException(message, exception);
        }

        public void FatalVariables(string name, object value)
        {
            _logService.FatalVariables(name, value);
        }

        public void FatalVariables(string[] names, object[] values)
        {
            _logService.FatalVariables(names, values);
        }
    }
}
