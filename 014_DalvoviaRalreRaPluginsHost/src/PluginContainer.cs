/*
 * Pairs a plugin's releasable export with its configuration; the plugin and its name are read
 * through the export, and disposing the container disposes the export.
 */
using System;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Plugins.Host
{
    public class PluginContainer:IDisposable
    {
        public PluginContainer(IPluginReleasableExport pluginExport, IPluginConfiguration pluginConfiguration)
        {
            PluginExport = pluginExport ?? throw new ArgumentNullException(nameof(pluginExport));
            PluginConfiguration = pluginConfiguration ?? throw new ArgumentNullException(nameof(pluginConfiguration));
        }

        public IPluginReleasableExport PluginExport { get; }
        public IPluginConfiguration PluginConfiguration { get; }

        public IPlugin Plugin => this.PluginExport.Plugin;
        /// <summary>
        /// Returns the name that LoadPlugins assigned to the plugin.
        /// </summary>
        public string PluginName => this.PluginExport.Plugin.Name;

        public void Dispose()
        {
            this.PluginExport.Dispose();
        }
    }
}
