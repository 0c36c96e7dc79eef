/*
 * NLog filter "whenNotDomainTimer" is the inverse of "whenDomainTimer": it returns Neutral for
 * domain timer events and the configured Action for every other event.
 */
using NLog.Filters;
using Dalvovia.Utilities.Logging.Extensions;

namespace Dalvovia.Utilities.Logging.Filters
{
    [Filter("whenNotDomainTimer")]
    internal sealed class WhenNotDomainTimerCondition : global::NLog.Filters.Filter
    {
        protected override FilterResult Check(global::NLog.LogEventInfo logEvent)
        {
            if (logEvent.IsDomainTimer())
            {
                return FilterResult.Neutral;
            }

            return Action;
        }
    }
}
