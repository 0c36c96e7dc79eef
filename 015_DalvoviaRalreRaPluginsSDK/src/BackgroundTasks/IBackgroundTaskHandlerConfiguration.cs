using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.BackgroundTasks
{
    /// <summary>
    /// Provides access to the handler configuration during initialization.
    /// </summary>
    public interface IBackgroundTaskHandlerConfiguration
    {
        /// <summary>
        /// Key is the parameter name and value is the parameter value.
        /// </summary>
        IDictionary<string, string> Parameters { get; }
        ILogService LogService { get; }
    }
}
