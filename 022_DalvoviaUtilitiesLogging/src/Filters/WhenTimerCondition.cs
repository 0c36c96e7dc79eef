/*
 * NLog filter "whenTimer" returns the configured Action for any event with a "Timer" property,
 * including domain timer events, and Neutral otherwise.
 */
using NLog.Filters;
using Dalvovia.Utilities.Logging.Extensions;

namespace Dalvovia.Utilities.Logging.Filters
{
    [Filter("whenTimer")]
    internal sealed class WhenTimerCondition : global::NLog.Filters.Filter
    {
        protected override FilterResult Check(global::NLog.LogEventInfo logEvent)
        {
            if (!logEvent.IsTimer())
            {
                return FilterResult.Neutral;
            }

            return Action;
        }
    }
}
