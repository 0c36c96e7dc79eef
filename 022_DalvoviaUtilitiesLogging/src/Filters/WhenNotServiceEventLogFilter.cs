/*
 * NLog filter "whenNotServiceEventLog" returns Neutral for events from the service event log
 * logger and the configured Action for events from any other logger.
 */
using NLog.Filters;
using Dalvovia.Utilities.Logging.Extensions;

namespace Dalvovia.Utilities.Logging.Filters
{
    [Filter("whenNotServiceEventLog")]
    internal sealed class WhenNotServiceEventLogFilter : global::NLog.Filters.Filter
    {
        protected override FilterResult Check(global::NLog.LogEventInfo logEvent)
        {
            if (logEvent.IsServiceEventLog())
            {
                return FilterResult.Neutral;
            }

            return Action;
        }
    }
}
