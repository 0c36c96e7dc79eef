/*
 * Configuration given to a binding handler's Initialize: named string parameters and a log
 * service.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface IHandlerConfiguration
    {
        IDictionary<string, string> Parameters { get; }
        ILogService LogService { get; }
    }
}
