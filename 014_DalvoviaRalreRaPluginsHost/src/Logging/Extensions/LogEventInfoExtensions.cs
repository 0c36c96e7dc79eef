/*
 * Tells whether a log event came from the write-metadata plugin logger, comparing names
 * case-insensitively; a null logger name yields false.
 */
using System;
using NLog;

namespace Dalvovia.RalreRa.Plugins.Host.Logging.Extensions
{
    static class LogEventInfoExtensions
    {
        public static bool IsWriteMetadataPlugin(this LogEventInfo logEvent)
        {
            return String.Compare(logEvent.LoggerName, Constants.WriteMetadataPluginLogLoggerName, true) == 0;
        }
    }
}
