/*
 * NLog filter "whenNotMethod" returns Neutral for events with a "MethodArguments" property and the
 * configured Action for all others, inverting "whenMethod".
 */
using NLog.Filters;
using Dalvovia.Utilities.Logging.Extensions;

namespace Dalvovia.Utilities.Logging.Filters
{
    [Filter("whenNotMethod")]
    internal sealed class WhenNotMethodCondition : global::NLog.Filters.Filter
    {
        protected override FilterResult Check(global::NLog.LogEventInfo logEvent)
        {
            if (logEvent.IsMethod())
            {
                return FilterResult.Neutral;
            }

            return Action;
        }
    }
}
