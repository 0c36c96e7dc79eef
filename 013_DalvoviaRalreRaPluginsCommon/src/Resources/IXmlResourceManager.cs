/*
 * Extends the SDK resource manager with lookup of XML resources by identifier.
 */
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Plugins.Common.Resources
{
    public interface IXmlResourceManager : IResourceManager
    {
        IXmlResource GetResource(string resourceId);
    }
}
