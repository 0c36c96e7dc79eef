using System;

namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Ways to queue events to the TaskExecutor server
    /// </summary>
    public interface IEventQueue
    {
        /// <summary>
        /// Adds a dummy event, which will execute Dalvovia.RalreRa.Plugins.SDK.BackgroundTasks.IBackgroundTaskHandler.EventTypeName.
        /// Event will be started now in the background without retry, without validation.
        /// </summary>
        void AddBackgroundTask(string eventType, string description, string eventData);

        /// <summary>
        /// Adds a dummy event, which will execute Dalvovia.RalreRa.Plugins.SDK.BackgroundTasks.IBackgroundTaskHandler.EventTypeName.
        /// Event will be started now in the background without retry.
        /// </summary>
        /// <param name="eventType">Specifively match on an event type for a plugin implementation</param>
        /// <param name="description">Description used in the task management</param>
        /// <param name="eventData">XML InputData, available through context.InputDataStream in your plugin</param>
        /// <param name="hashId">Unique Id, for dependency management</param>
        void AddBackgroundTask(string eventType, string description, string eventData, string hashId);

        /// <summary>
        /// Adds a dummy event, which will execute Dalvovia.RalreRa.Plugins.SDK.BackgroundTasks.IBackgroundTaskHandler.EventTypeName.
        /// Event will be started at startAfter time.
        /// </summary>
        /// <param name="eventType">Specifively match on an event type for a plugin implementation</param>
        /// <param name="description">Description used in the task management</param>
        /// <param name="eventData">XML InputData, available through context.InputDataStream in your plugin</param>
        /// <param name="hashId">Unique Id, for dependency management</param>
        /// <param name="startAfter">The earliest time you can start processing the event</param>
        void AddBackgroundTask(string eventType, string description, string eventData, string hashId, DateTime startAfter);

        /// <summary>
        /// The out eventId returns the id of the queued event so it can be tracked.
        /// </summary>
        void AddBackgroundTask(string eventType, string description, string eventData, string hashId, out string eventId);

        /// <summary>
        /// Combines a delayed start with returning the eventId of the queued event.
        /// </summary>
        void AddBackgroundTask(string eventType, string description, string eventData, string hashId, DateTime startAfter, out string eventId);
    }
}
