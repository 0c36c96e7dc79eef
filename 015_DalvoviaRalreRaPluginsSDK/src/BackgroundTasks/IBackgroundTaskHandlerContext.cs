using System;
using System.IO;

namespace Dalvovia.RalreRa.Plugins.SDK.BackgroundTasks
{
    /// <summary>
    /// Provides the event information while a background task is running.
    /// </summary>
    public interface IBackgroundTaskHandlerContext
    {
        /// <summary>
        /// Carries the XML InputData that was supplied when the task was queued through
        /// IEventQueue.
        /// </summary>
        Stream InputDataStream { get; }
        long ProgressId { get; }
        string EventId { get; }
        /// <summary>
        /// Together with WillRetryOnException, this lets a handler tell a first attempt from a
        /// retry.
        /// </summary>
        long CurrentAttempt { get; }
        string AuthenticationContext { get; }
        IEventMonitor EventMonitor { get; }
        string MultiValueSeparator { get; }
        string DateTimeFormat { get; }
        bool WillRetryOnException(Exception exception);
    }
}
