/*
 * Wraps EventMonitor to open a monitor event for an event type and to add a "Request started"
 * detail naming the task. The detail carries the input data, and its message is also written to
 * the info log. The id returned by InitializeEventMonitorLogging is the progressId that callers
 * later pass to LogRequestStarted.
 */
using System.IO;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Business.BackgroundTasks.Helpers
{
    internal class EventMonitorHelper
    {
        private readonly static ILogService _logService = LogService.Create();

        public static long InitializeEventMonitorLogging(string eventTypeName)
        {
            string translation = string.Empty;

            EventMonitor eventMonitor = new EventMonitor();
            // The event type name is passed twice, and the translation set through ref is
            // discarded.
            return eventMonitor.StartEvent(
                eventTypeName,
                eventTypeName,
                0,
                1,
                ref translation);
        }

        public static void LogRequestStarted(long progressId, string eventTypeName, long taskId, Stream inputData)
        {
            EventMonitor eventMonitor = new EventMonitor();
            // With eventTypeName "X" and taskId 42, the message reads: Request "X" will be handled
            // asynchronously [taskId:42].
            string message = $"Request \"{eventTypeName}\" will be handled asynchronously [taskId:{taskId}]";

            eventMonitor.AddEventDetail(
                progressId,
                EventLevel.Information,
                "Request started",
                message,
                DetailStatus.Success,
                EventDataType.String,
                inputData,
                false);

            _logService.Info(message);            
        }
    }
}
