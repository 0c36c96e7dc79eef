/*
 * Configuration handed to a plugin's Initialize: LoadPlugins fills the parameter dictionary, and
 * the log service comes from the write-metadata plugin factory method.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Plugins.Host
{
    public class PluginConfiguration : IPluginConfiguration
    {
        public PluginConfiguration()
        {
            Parameters = new Dictionary<string, string>();
            LogService = PluginLogService.CreateWriteMetadataPluginLogService();
        }

        public IDictionary<string, string> Parameters { get; private set; }
        public ILogService LogService { get; private set; }
    }
}
