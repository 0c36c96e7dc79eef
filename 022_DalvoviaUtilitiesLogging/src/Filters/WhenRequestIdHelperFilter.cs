/*
 * NLog filter "whenRequestIDHelper" applies its configured Action only to events logged under the
 * logger name resolved for RequestIdHelper, and returns Neutral for all others.
 */
using System;
using NLog.Filters;

namespace Dalvovia.Utilities.Logging.Filters
{
    [Filter("whenRequestIDHelper")]
    internal class WhenRequestIdHelperFilter : global::NLog.Filters.Filter
    {
        // Logger name of the RequestIdHelper log entries
        private static readonly string LoggerName = LogService.GetLoggerName<global::Dalvovia.Utilities.Logging.Helpers.RequestIdHelper>();

        protected override FilterResult Check(global::NLog.LogEventInfo logEvent)
        {
            // This is an exact, case-sensitive comparison, so a logger whose name differs only in
            // case counts as a different logger.
            if (logEvent.LoggerName != LoggerName)
            {
                return FilterResult.Neutral;
            }

            return Action;
        }
    }
}
