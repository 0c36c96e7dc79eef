/*
 * Holds a BLOB as a stream or an XML document; WritePluginEngine reads HasBlob and both forms, and
 * writes results back to ObjectStream.
 */
using System.IO;
using System.Xml;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Plugins.Host
{
    public interface IPluginEngineBlobContext
    {
        IEdtDefinition EdtDefinition { get; }

        bool HasBlob { get; }

        XmlDocument ObjectDocument { get; set;  }

        XmlResolver XmlResolver { get; }

        Stream ObjectStream { get; set; }
    }
}
