namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Interface for WriteMetadataPlugin 
    /// The WriteMetadataPlugin is used to retrieve or update a specific metadata value when the object is created, updated or imported. 
    /// This plug-in can be triggered multiple times for a single object in a transaction, depending on the operations done in the one transaction: it is triggered when an object is checked-in or imported through API (WebDAV/ISH.API), RealTimeTasks or Windows Client. 
    /// The programming language used to write the WriteMetadataPlugin depends on the language(s) supported by the operating system (on which the plug-in is run).
    /// </summary>
    public interface IWriteMetadataPlugin : IPlugin
    {
        /// <summary>
        /// Can run several times for one object in a transaction, so the work should not rely on
        /// running exactly once.
        /// </summary>
        void Run(IWriteMetadataContext context);
    }
}
