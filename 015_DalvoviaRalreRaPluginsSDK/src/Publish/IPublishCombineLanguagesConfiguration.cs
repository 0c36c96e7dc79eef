using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    /// <summary>
    /// Besides Parameters, it provides the event monitor, progress id and XML resolvers for the
    /// run.
    /// </summary>
    public interface IPublishCombineLanguagesConfiguration
    {
        /// <summary>
        ///  Plugin Parameters, extracted from the configuration file
        ///  Key = parameter name, Value = parameter value
        /// </summary>
        IDictionary<string, string> Parameters { get; }
        /// <summary>
        /// CommonParameters is a separate collection from this plugin's own Parameters.
        /// </summary>
        IDictionary<string, string> CommonParameters { get; }

        /// <summary>
        /// Event Id for monitoring support
        /// </summary>
        long ProgressId { get; }

        /// <summary>
        /// Monitor (log) plugin activity
        /// </summary>
        IEventMonitor EventMonitor { get; }

        /// <summary>
        /// Log Service for application logging
        /// </summary>
        ILogService LogService { get; }

        /// <summary>
        /// Xml Resolver to configure XML resolution for validation etc.
        /// </summary>
        XmlResolver XmlResolver { get; }

        /// <summary>
        /// Xml Resolver to configure XML namespaces for XML resolution for validation etc.
        /// </summary>
        XmlNamespaceManager XmlNamespaceResolver { get; }
    }
}
