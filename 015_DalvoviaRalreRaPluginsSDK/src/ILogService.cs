/*
 * Logging contract with six levels, Trace, Debug, Info, Warn, Error and Fatal, listed from most to
 * least detailed. Every level offers the same five overloads, so moving a call to another level
 * only means changing the method prefix.
 */
using System;

namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Wrapper that provides logging and tracing functionality through the functions.
    /// Variables can be traced, formating is separate from object creation.
    /// </summary>
    public interface ILogService
    {
        /// <summary>
        /// The Func overload passes a message builder rather than a finished string; whether the
        /// builder is invoked when the level is off is up to the implementation.
        /// </summary>
        void Trace(Func<string> logFunc);
        /// <summary>
        /// Message plus params arguments in the usual format-string style, e.g. Trace("id {0}",
        /// 42).
        /// </summary>
        void Trace(string message, params object[] args);
        void TraceException(string message, Exception exception);
        void TraceVariables(string name, object value);
        /// <summary>
        /// Parallel arrays in which names[i] labels values[i], so both are meant to have the same
        /// length.
        /// </summary>
        void TraceVariables(string[] names, object[] values);

        void Debug(Func<string> logFunc);
        void Debug(string message, params object[] args);
        void DebugException(string message, Exception exception);
        void DebugVariables(string name, object value);
        void DebugVariables(string[] names, object[] values);

        void Info(Func<string> logFunc);
        void Info(string message, params object[] args);
        void InfoException(string message, Exception exception);
        void InfoVariables(string name, object value);
        void InfoVariables(string[] names, object[] values);

        void Warn(Func<string> logFunc);
        void Warn(string message, params object[] args);
        void WarnException(string message, Exception exception);
        void WarnVariables(string name, object value);
        void WarnVariables(string[] names, object[] values);

        void Error(Func<string> logFunc);
        void Error(string message, params object[] args);
        void ErrorException(string message, Exception exception);
        void ErrorVariables(string name, object value);
        void ErrorVariables(string[] names, object[] values);

        void Fatal(Func<string> logFunc);
        void Fatal(string message, params object[] args);
        void FatalException(string message, Exception exception);
        void FatalVariables(string name, object value);
        void FatalVariables(string[] names, object[] values);
    }
}
