/*
 * Adds SmartTag to the binding handler, returning tags per target field.
 */
namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface IMetadataBindingAndTaggingHandler : IHandler
    {
        ISmartTagResult SmartTag(ISmartTagContext context);
    }
}
