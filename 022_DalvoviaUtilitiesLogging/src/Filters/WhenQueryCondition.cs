/*
 * NLog filter "whenQuery" returns the configured Action only for events carrying a "Query"
 * property; events without one get Neutral.
 */
using NLog.Filters;
using Dalvovia.Utilities.Logging.Extensions;

namespace Dalvovia.Utilities.Logging.Filters
{
    [Filter("whenQuery")]
    internal sealed class WhenQueryCondition : global::NLog.Filters.Filter
    {
        protected override FilterResult Check(global::NLog.LogEventInfo logEvent)
        {
            if (!logEvent.IsQuery())
            {
                return FilterResult.Neutral;
            }

            return Action;
        }
    }
}
