/*
 * A resource identified by ResourceId, with settable Resource text.
 */
namespace Dalvovia.RalreRa.Plugins.Common.Resources
{
    public interface IXmlResource
    {
        string ResourceId { get; }
        string Resource { get; set; }
        int ErrorId { get; }
        string Value { get; }
    }
}
