/*
 * NLog filter "whenNotUnexpectedError" returns Neutral for events from the unexpected-error logger
 * and the configured Action for events from every other logger.
 */
using NLog.Filters;
using Dalvovia.Utilities.Logging.Extensions;

namespace Dalvovia.Utilities.Logging.Filters
{
    [Filter("whenNotUnexpectedError")]
    internal sealed class WhenNotUnexpectedError : global::NLog.Filters.Filter
    {
        protected override FilterResult Check(global::NLog.LogEventInfo logEvent)
        {
            if (logEvent.IsUnexpectedError())
            {
                return FilterResult.Neutral;
            }

            return Action;
        }
    }
}
