using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    /// <summary>
    /// Configuration passed into an Initialize() function for specific communication
    /// </summary>
    public interface IPublishAssembleXmlConfiguration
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
