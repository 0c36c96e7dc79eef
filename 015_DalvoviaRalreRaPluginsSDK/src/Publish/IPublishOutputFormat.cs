namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    /// <summary>
    /// Provides access to an output format definition
    /// </summary>
    public interface IPublishOutputFormat : IMetadataProvider
    {
        /// <summary>
        /// The unique ID of the output format
        /// </summary>
        string Id { get; }

        /// <summary>
        /// The name of the output format
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The output format's content type, as an element with mime type and file extension.
        /// </summary>
        IEdtDefinition EdtDefinition { get; }
    }
}
