using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Provides access to the plugin configuration during initialization.
    /// </summary>
    public interface IPluginConfiguration
    {
        /// <summary>
        /// Plugin Parameters, extracted from the configuration file and filtered on active configuration files
        /// Key = parameter name, Value = parameter value
        /// </summary>
        IDictionary<string, string> Parameters { get; }
        /// <summary>
        /// Make logging reporting decisions available to the plugin
        /// </summary>
        ILogService LogService { get; }
    }
}
