/*
 * Classifies NLog events for the filters: method, query and timer events are recognised only by
 * whether the "MethodArguments", "Query" or "Timer" property key is present, whatever its value,
 * while service event log and unexpected-error events are recognised by an exact match on the
 * logger name. A domain timer event must pass both tests: it carries the timer property and comes
 * from the "AppDomain.Timer" logger.
 */
namespace Dalvovia.Utilities.Logging.Extensions
{
    internal static class LogEventInfoExtensions
    {
        public static bool IsMethod(this global::NLog.LogEventInfo logEvent)
        {
            return logEvent.Properties.ContainsKey("MethodArguments");
        }

        public static bool IsQuery(this global::NLog.LogEventInfo logEvent)
        {
            return logEvent.Properties.ContainsKey("Query");
        }

        public static bool IsTimer(this global::NLog.LogEventInfo logEvent)
        {
            return logEvent.Properties.ContainsKey("Timer");
        }

        public static bool IsDomainTimer(this global::NLog.LogEventInfo logEvent)
        {
            // A "Timer" event from any other logger is a plain timer event, not a domain timer
            // one.
            return logEvent.IsTimer() && logEvent.LoggerName == "AppDomain.Timer";
        }

        public static bool IsServiceEventLog(this global::NLog.LogEventInfo logEvent)
        {
            return logEvent.LoggerName == Common.Constants.ServiceEventLogLoggerName;
        }

        public static bool IsUnexpectedError(this global::NLog.LogEventInfo logEvent)
        {
            return logEvent.LoggerName == Common.Constants.UnexpectedErrorLoggerName;
        }
    }
}
