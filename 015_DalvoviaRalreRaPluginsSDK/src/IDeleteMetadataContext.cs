/*
 * Metadata context for an object being deleted, adding GetLanguage by value type.
 */
namespace Dalvovia.RalreRa.Plugins.SDK
{
    public interface IDeleteMetadataContext : IMetadataContext
    {
        string GetLanguage(IshValueType valueType);
    }
}
