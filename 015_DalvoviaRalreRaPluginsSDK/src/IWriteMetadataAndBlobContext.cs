using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Provides provider object information during WriteMetadataAndBlob processing.
    /// </summary>
    public interface IWriteMetadataAndBlobContext : IWriteMetadataContext
    {
        /// <summary>
        /// Gets the EDT definition of the content.
        /// </summary>
        IEdtDefinition EdtDefinition { get; }

        /// <summary>
        /// Gets the XML document for the object.
        /// </summary>
        XmlDocument ObjectDocument { get; }

        /// <summary>
        /// Gets the XmlResolver for the plugin. This will point to the lending server in case of checked-out objects.
        /// </summary>
        XmlResolver XmlResolver { get; }

        /// <summary>
        /// Gets or sets the stream.
        /// </summary>
        Stream ObjectStream { get; set; }

        /// <summary>
        /// Gets the XmlNamespaceResolver for the plugin. This will point to the lending server in case of checked-out objects.
        /// </summary>
        XmlNamespaceManager XmlNamespaceResolver { get; }
    }
}
