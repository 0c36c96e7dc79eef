using System;
using System.IO;

namespace Dalvovia.Utilities.Common
{
    /// <summary>
    /// Catalog resolver that hands out empty content for every external entity instead of reading
    /// it, so a document is read without loading its DTD. Documents that need the DTD, for example
    /// for the entities they use, fail to parse with it and must be read again with a
    /// <see cref="XmlResolverUsingCatalog"/>.
    /// </summary>
    public class XmlDummyResolverUsingCatalog : XmlResolverUsingCatalog
    {
        public XmlDummyResolverUsingCatalog(string catalogFile)
            : base(catalogFile)
        { }

        /// <summary>
        /// Returns an empty stream for any entity.
        /// </summary>
        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            return new MemoryStream();
        }
    }
}
