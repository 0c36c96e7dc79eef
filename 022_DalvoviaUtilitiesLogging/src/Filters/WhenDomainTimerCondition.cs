/*
 * NLog filter "whenDomainTimer" returns the configured Action for domain timer events and Neutral
 * for every other event, so later filters decide those.
 */
using NLog.Filters;
using Dalvovia.Utilities.Logging.Extensions;

namespace Dalvovia.Utilities.Logging.Filters
{
    [Filter("whenDomainTimer")]
    internal sealed class WhenDomainTimerCondition : global::NLog.Filters.Filter
    {
        protected override FilterResult Check(global::NLog.LogEventInfo logEvent)
        {
            if (!logEvent.IsDomainTimer())
            {
                return FilterResult.Neutral;
            }

            return Action;
        }
    }
}
