using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Business.MetadataBindingObjects.Logging;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Business.MetadataBindingObjects
{
    using ILogService = Dalvovia.RalreRa.Plugins.SDK.ILogService;
    /// <summary>
    /// Business rules implementation of <see cref="IHandlerConfiguration"/>.
    /// </summary>
    public class HandlerConfiguration : IHandlerConfiguration
    {
        /// <summary>
        /// Returns the initialization parameters for a plugin.
        /// </summary>
        public IDictionary<string, string> Parameters { get; private set; }

        /// <summary>
        /// Gets the facility to write log messages into the log service.
        /// </summary>
        public ILogService LogService { get; private set; }

        /// <summary>
        /// Creates a new instance of the <see cref="HandlerConfiguration"/> class.
        /// </summary>
        public HandlerConfiguration(Dictionary<string, string> parameters)
        {
            // The dictionary is stored as given, not copied, so later changes by the caller are
            // visible to the plugin.
            Parameters = parameters;
            // Each configuration creates its own log service instance.
            LogService = MetadataBindingHandlerLogService.CreateMetadataBindingHandlerLogService();
        }
    }
}
