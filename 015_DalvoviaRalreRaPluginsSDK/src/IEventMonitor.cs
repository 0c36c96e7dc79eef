using System.IO;

namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Monitor (log) plugin activity
    /// </summary>
    public interface IEventMonitor
    {
        /// <summary>
        /// Ends the event
        /// </summary>
        void EndEvent(long progressId, ProgressStatus progressStatus, int currentProgress, int maximumProgress);

        /// <summary>
        /// Adds the event detail.
        /// </summary>
        void AddEventDetail(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType eventDataType, string data);

        /// <summary>
        /// Adds the event detail.
        /// </summary>
        void AddEventDetail(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType eventDataType, Stream data);

        /// <summary>
        /// Adds the event detail.
        /// </summary>
        void AddEventDetail(long progressId, EventLevel level, string action, string description, DetailStatus status);

        /// <summary>
        /// Adds the event detail and sets the progress.
        /// </summary>
        void AddEventDetailWithProgress(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType eventDataType, string data, int currentProgress, int maximumProgress);

        /// <summary>
        /// Adds the event detail and sets the progress.
        /// </summary>
        void AddEventDetailWithProgress(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType eventDataType, Stream data, int currentProgress, int maximumProgress);

        /// <summary>
        /// Adds the event detail and sets the progress.
        /// </summary>
        void AddEventDetailWithProgress(long progressId, EventLevel level, string action, string description, DetailStatus status, int currentProgress, int maximumProgress);
    }
}
