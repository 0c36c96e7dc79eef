/*
 * Plugin run at the post-processing stage of publishing, receiving the whole post-process context
 * through Run.
 */
using System.Xml.XPath;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.Publish.PostProcess;

namespace Dalvovia.RalreRa.Plugins.SDK.Publish.PostProcess
{
    public interface IPublishPostProcessPlugin : IPlugin
    {
        void Run(IPublishPostProcessContext context);
    }
}
