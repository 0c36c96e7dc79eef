/*
 * Static helpers that record each background-task event twice: once as a message in
 * configuration.LogService and once as an event detail filed under context.ProgressId in
 * context.EventMonitor. Every helper builds its titles and texts from eventTypeName, so passing
 * the same name in each call keeps one task's records consistent. The class holds no state, so the
 * helpers can be called in any order.
 */
using System;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.BackgroundTasks;

namespace Dalvovia.RalreRa.Plugins.Common.BackgroundTasks
{
    public static class EventLogHelper
    {
        /// <summary>
        /// When omitted, action and description both fall back to the same text, so eventTypeName
        /// "Export" yields "Export started" for each; progress defaults to 0 of 1.
        /// </summary>
        public static void LogEventStarted(string eventTypeName, IBackgroundTaskHandlerConfiguration configuration, IBackgroundTaskHandlerContext context, string action = null, string description = null, int currentProgress = 0, int maximumProgress = 1)
        {
            if (string.IsNullOrEmpty(description)) { 
                description = $"{eventTypeName} started";
            }
            if (string.IsNullOrEmpty(action))
            {
                action = $"{eventTypeName} started";
            }

            configuration.LogService.Debug(description);
            // Unlike the other helpers, this records progress numbers with the detail, so a
            // monitor can show how far the task has got.
            context.EventMonitor.AddEventDetailWithProgress(context.ProgressId, EventLevel.Success, action, description, DetailStatus.None, currentProgress, maximumProgress);
        }

        public static void LogError(string eventTypeName, IBackgroundTaskHandlerConfiguration configuration, IBackgroundTaskHandlerContext context, Exception exception, string description = null)
        {
            if (string.IsNullOrEmpty(description))
            {
                // The exception is read here and again below even when a description is given, so
                // it must not be null.
                description = $"{eventTypeName} failed with error: {exception.Message}";
            }
            configuration.LogService.ErrorException(description, exception);
            // The full exception text, including the stack trace, is attached as technical
            // information, while the description keeps only the message.
            context.EventMonitor.AddEventDetail(context.ProgressId, EventLevel.Error, $"{eventTypeName} failed", description, DetailStatus.Error, EventDataType.TechnicalInformation, exception.ToString());
        }

        public static void LogWarning(string eventTypeName, IBackgroundTaskHandlerConfiguration configuration, IBackgroundTaskHandlerContext context, Exception exception, string description = null)
        {
            if (string.IsNullOrEmpty(description))
            {
                // Same pattern as LogError, but at warning level for both the log and the event
                // detail.
                description = $"{eventTypeName} gave warning: {exception.Message}";
            }
            configuration.LogService.WarnException(description, exception);
            context.EventMonitor.AddEventDetail(context.ProgressId, EventLevel.Warning, $"{eventTypeName} warning", description, DetailStatus.Warning, EventDataType.TechnicalInformation, exception.ToString());
        }

        public static void LogEventFinished(string eventTypeName, IBackgroundTaskHandlerConfiguration configuration, IBackgroundTaskHandlerContext context, ProgressStatus progressStatus)
        {
            string description;
            // Only Failed and Warning get their own log level and detail status; every other value
            // takes the default branch and is logged at Info as a success.
            switch (progressStatus)
            {
                case ProgressStatus.Failed:
                    description = $"{eventTypeName} failed";
                    configuration.LogService.Error(description);
                    context.EventMonitor.AddEventDetail(context.ProgressId, EventLevel.Error, $"{eventTypeName} failed", description, DetailStatus.Error);
                    break;
                case ProgressStatus.Warning:
                    description = $"{eventTypeName} finished with warnings";
                    configuration.LogService.Warn(description);
                    context.EventMonitor.AddEventDetail(context.ProgressId, EventLevel.Warning, $"{eventTypeName} finished with warnings", description, DetailStatus.Warning);
                    break;
                case ProgressStatus.NotStarted:
                case ProgressStatus.Aborted:
                default:
                    description = $"{eventTypeName} finished successfully";
                    configuration.LogService.Info(description);
                    context.EventMonitor.AddEventDetail(context.ProgressId, EventLevel.Success, $"{eventTypeName} finished successfully", description, DetailStatus.None);
                    break;
            }
        }
    }
}
