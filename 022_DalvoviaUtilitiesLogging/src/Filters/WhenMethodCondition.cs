/*
 * NLog filter "whenMethod" returns the configured Action for events carrying a "MethodArguments"
 * property and Neutral otherwise, deferring those to later filters.
 */
using NLog.Filters;
using Dalvovia.Utilities.Logging.Extensions;

namespace Dalvovia.Utilities.Logging.Filters
{
    [Filter("whenMethod")]
    internal sealed class WhenMethodCondition : global::NLog.Filters.Filter
    {
        protected override FilterResult Check(global::NLog.LogEventInfo logEvent)
        {
            if (!logEvent.IsMethod())
            {
                return FilterResult.Neutral;
            }

            return Action;
        }
    }
}
