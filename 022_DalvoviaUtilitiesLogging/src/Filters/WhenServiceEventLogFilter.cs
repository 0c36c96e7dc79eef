/*
 * NLog filter "whenServiceEventLog" returns the configured Action for events from the service
 * event log logger and Neutral for all others.
 */
using NLog.Filters;
using Dalvovia.Utilities.Logging.Extensions;

namespace Dalvovia.Utilities.Logging.Filters
{
    [Filter("whenServiceEventLog")]
    internal sealed class WhenServiceEventLogFilter : global::NLog.Filters.Filter
    {
        protected override FilterResult Check(global::NLog.LogEventInfo logEvent)
        {
            if (!logEvent.IsServiceEventLog())
            {
                return FilterResult.Neutral;
            }

            return Action;
        }
    }
}
