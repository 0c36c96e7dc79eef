/*
 * NLog filter, named whenNotWriteMetadataPlugin in configuration, that returns its configured
 * Action for any logger except the write-metadata plugin logger, otherwise Neutral.
 */
using NLog;
using NLog.Filters;
using Dalvovia.RalreRa.Plugins.Host.Logging.Extensions;

namespace Dalvovia.RalreRa.Plugins.Host.Logging.Filters
{
    [Filter("whenNotWriteMetadataPlugin")]
    sealed class WhenNotWriteMetadataPlugin : Filter
    {
        protected override FilterResult Check(LogEventInfo logEvent)
        {
            return logEvent.IsWriteMetadataPlugin() ? FilterResult.Neutral : Action;
        }
    }
}
