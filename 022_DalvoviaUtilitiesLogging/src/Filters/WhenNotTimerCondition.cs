/*
 * NLog filter "whenNotTimer" returns Neutral for any event carrying a "Timer" property, including
 * domain timer events, and the configured Action otherwise.
 */
using NLog.Filters;
using Dalvovia.Utilities.Logging.Extensions;

namespace Dalvovia.Utilities.Logging.Filters
{
    [Filter("whenNotTimer")]
    internal sealed class WhenNotTimerCondition : global::NLog.Filters.Filter
    {
        protected override FilterResult Check(global::NLog.LogEventInfo logEvent)
        {
            if (logEvent.IsTimer())
            {
                return FilterResult.Neutral;
            }

            return Action;
        }
    }
}
