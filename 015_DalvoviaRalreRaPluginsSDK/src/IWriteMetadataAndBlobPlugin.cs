namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Interface for WriteMetadataAndBlobPlugin 
    /// The WriteMetadataAndBlobPlugin is used to retrieve a specific metadata value based on the object contents (blobs/resources) of the ISHModule, ISHLibrary, ISHTemplate ISHTemplate and ISHIllustration. This plug-in is triggered after or during the WriteMetadataPlugin, if and when the object contents are checked-in or imported.
    /// </summary>
    public interface IWriteMetadataAndBlobPlugin : IPlugin
    {
        /// <summary>
        /// Contents to analyse
        /// </summary>
        ObjectContentType ObjectContentType { get; }

        /// <summary>
        /// Check ObjectContentType to decide whether to read ObjectDocument or ObjectStream.
        /// ObjectStream can be replaced.
        /// </summary>
        void Run(IWriteMetadataAndBlobContext context);
    }
}
