/*
 * NLog filter "whenNotQuery" returns Neutral for events carrying a "Query" property and the
 * configured Action for every event without one.
 */
using NLog.Filters;
using Dalvovia.Utilities.Logging.Extensions;

namespace Dalvovia.Utilities.Logging.Filters
{
    [Filter("whenNotQuery")]
    internal sealed class WhenNotQueryCondition : global::NLog.Filters.Filter
    {
        protected override FilterResult Check(global::NLog.LogEventInfo logEvent)
        {
            if (logEvent.IsQuery())
            {
                return FilterResult.Neutral;
            }

            return Action;
        }
    }
}
