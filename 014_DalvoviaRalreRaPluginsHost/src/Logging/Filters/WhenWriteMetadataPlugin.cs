/*
 * NLog filter, named whenWriteMetadataPlugin in configuration, that returns its configured Action
 * only for the write-metadata plugin logger, otherwise Neutral.
 */
using NLog;
using NLog.Filters;
using Dalvovia.RalreRa.Plugins.Host.Logging.Extensions;

namespace Dalvovia.RalreRa.Plugins.Host.Logging.Filters
{
    [Filter("whenWriteMetadataPlugin")]
    sealed class WhenWriteMetadataPlugin : Filter
    {
        protected override FilterResult Check(LogEventInfo logEvent)
        {
            return logEvent.IsWriteMetadataPlugin() ? Action : FilterResult.Neutral;
        }
    }
}
