using System;

namespace Dalvovia.RalreRa.Plugins.SDK.BackgroundTasks
{
    /// <summary>
    /// Handler executing a background task of a given event type.
    /// </summary>
    public interface IBackgroundTaskHandler : IDisposable
    {
        string EventTypeName { get; set; }

        /// <summary>
        /// Parameters and LogService come from the configuration. Initialize takes the
        /// configuration before Run is given a context.
        /// </summary>
        void Initialize(IBackgroundTaskHandlerConfiguration configuration);

        /// <summary>
        /// Receives one event per call through the context. It can use WillRetryOnException to
        /// decide whether a failure is final.
        /// </summary>
        void Run(IBackgroundTaskHandlerContext context);
    }
}
