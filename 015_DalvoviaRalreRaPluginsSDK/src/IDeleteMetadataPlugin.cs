namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary> 
    /// Interface for DeleteMetadataPlugin 
    /// The DeleteMetadataPlug-in is triggered whenever an object is getting deleted.
    /// It allows other object's metadata like custom metadata to be updated before the object gets deleted.
    /// </summary>
    public interface IDeleteMetadataPlugin : IPlugin
    {
        /// <summary>
        /// Called before the object is removed, so its metadata is still readable here.
        /// </summary>
        void Run(IDeleteMetadataContext context);
    }
}
