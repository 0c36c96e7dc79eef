using System;

namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Base plugin definition.
    /// </summary>
    public interface IPlugin : IDisposable
    {
        /// <summary>
        /// Settable, so the host can assign the configured name before Initialize.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Initializes the plugin.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        void Initialize(IPluginConfiguration configuration);
    }
}
