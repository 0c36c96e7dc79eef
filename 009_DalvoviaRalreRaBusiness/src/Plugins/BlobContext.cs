/*
 * Carries blob data to plugins. HasBlob asks the wrapped object each time it is read, while the
 * definition, document, resolver and stream are plain slots that callers fill.
 */
using Dalvovia.RalreRa.Business.Plugins.Base;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.RalreRa.Plugins.SDK;
using System.IO;
using System.Xml;

namespace Dalvovia.RalreRa.Business.Plugins
{
  public class BlobContext : IPluginEngineBlobContext
  {
    private readonly IBlobAvailable _context;

    public BlobContext(IBlobAvailable context)
    {
      _context = context;
    }

    public IEdtDefinition EdtDefinition { get; set; }

    public bool HasBlob => _context.IsBlobAvailable();

    public XmlDocument ObjectDocument { get; set; }

    public XmlResolver XmlResolver { get; set; }

    public Stream ObjectStream { get; set; }
  }
}
