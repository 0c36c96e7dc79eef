using System.IO;
using System.Xml;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Plugins.Host
{
    /// <summary>
    /// Context for content plugins; the content starts as the document or stream of the engine
    /// blob context, and the engine switches it between the two forms as plugins require.
    /// </summary>
    public class WriteMetadataAndBlobContext : WriteMetadataContext, IWriteMetadataAndBlobContext
    {
        private readonly IPluginEngineBlobContext _pluginEngineBlobContext;

        public WriteMetadataAndBlobContext(IPluginEngineWriteMetadataContext pluginEngineContext, IPluginEngineBlobContext pluginEngineBlobContext)
            : base(pluginEngineContext)
        {
            _pluginEngineBlobContext = pluginEngineBlobContext ?? throw new RequiredParameterNotFoundException(nameof(pluginEngineBlobContext));
            ObjectDocument = pluginEngineBlobContext.ObjectDocument;
            ObjectStream = pluginEngineBlobContext.ObjectStream;
        }

        public IEdtDefinition EdtDefinition => _pluginEngineBlobContext.EdtDefinition;

        public XmlDocument ObjectDocument { get; set; }

        public XmlResolver XmlResolver => _pluginEngineBlobContext.XmlResolver;

        public Stream ObjectStream { get; set; }

        public XmlNamespaceManager XmlNamespaceResolver { get; set; }
    }
}
