namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Data about an element definition type used during WriteBlobPlugin processing.
    /// </summary>
    public interface IEdtDefinition
    {
        /// <summary>
        /// Element, MimeType and FileExtension describe one content type.
        /// </summary>
        string Element { get; }
        string MimeType { get; }
        string FileExtension { get; }
    }
}
