/*
 * NLog filter "whenNotRequestIDHelper" applies its configured Action to every event except those
 * logged under the logger name resolved for RequestIdHelper, which get Neutral.
 */
using System;
using NLog.Filters;

namespace Dalvovia.Utilities.Logging.Filters
{
    [Filter("whenNotRequestIDHelper")]
    internal class WhenNotRequestIdHelperFilter : global::NLog.Filters.Filter
    {
        // Logger name of the RequestIdHelper log entries
        private static readonly string LoggerName = LogService.GetLoggerName<global::Dalvovia.Utilities.Logging.Helpers.RequestIdHelper>();

        protected override FilterResult Check(global::NLog.LogEventInfo logEvent)
        {
            // This is an exact, case-sensitive match against a name resolved once, when the static
            // field is initialised.
            if (logEvent.LoggerName == LoggerName)
            {
                return FilterResult.Neutral;
            }

            return Action;
        }
    }
}
