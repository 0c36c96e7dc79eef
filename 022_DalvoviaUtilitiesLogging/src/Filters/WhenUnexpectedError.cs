/*
 * NLog filter "whenUnexpectedError" returns the configured Action for events from the
 * unexpected-error logger and Neutral for events from any other logger.
 */
using NLog.Filters;
using Dalvovia.Utilities.Logging.Extensions;

namespace Dalvovia.Utilities.Logging.Filters
{
    [Filter("whenUnexpectedError")]
    internal sealed class WhenUnexpectedError : global::NLog.Filters.Filter
    {
        protected override FilterResult Check(global::NLog.LogEventInfo logEvent)
        {
            if (!logEvent.IsUnexpectedError())
            {
                return FilterResult.Neutral;
            }

            return Action;
        }
    }
}
