using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Dalvovia.Utilities.Common
{
    /// <summary>
    /// Resolves external entities, such as DTDs, through an OASIS XML catalog file. The public and
    /// system entries of the catalog (and of the catalogs it names in nextCatalog) map identifiers
    /// to locations relative to the catalog; anything the catalog does not know is resolved as a
    /// plain URL.
    /// </summary>
    public class XmlResolverUsingCatalog : IXmlResolverUsingCatalog
    {
        #region Constants

        private const string PublicElementName = "public";
        private const string SystemElementName = "system";
        private const string NextCatalogElementName = "nextCatalog";
        private const string PublicIdAttributeName = "publicId";
        private const string SystemIdAttributeName = "systemId";
        private const string UriAttributeName = "uri";
        private const string CatalogAttributeName = "catalog";

        #endregion

        private readonly Dictionary<string, string> _publicIds = new Dictionary<string, string>(StringComparer.Ordinal);
        private readonly Dictionary<string, string> _systemIds = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>
        /// Loads the catalog. Without a catalog file the resolver knows no entries and resolves
        /// everything as plain URLs.
        /// </summary>
        /// <param name="catalogFile">Path of the XML catalog file.</param>
        public XmlResolverUsingCatalog(string catalogFile)
        {
            if (!string.IsNullOrEmpty(catalogFile))
            {
                LoadCatalog(new Uri(Path.GetFullPath(catalogFile)), new HashSet<string>(StringComparer.Ordinal));
            }
        }

        #region Public methods

        /// <summary>
        /// Looks up the location the catalog gives for the DTD public identifier.
        /// </summary>
        /// <returns>True if the catalog knows the public identifier; <paramref name="resolvedSystemId"/> is empty otherwise.</returns>
        public bool TryResolveDTDPublicId(string publicId, out string resolvedSystemId)
        {
            return TryGetLocation(_publicIds, NormalizePublicId(publicId), out resolvedSystemId);
        }

        /// <summary>
        /// Looks up the location the catalog gives for the DTD system identifier.
        /// </summary>
        /// <returns>True if the catalog knows the system identifier; <paramref name="resolvedSystemId"/> is empty otherwise.</returns>
        public bool TryResolveDTDSystemId(string systemId, out string resolvedSystemId)
        {
            return TryGetLocation(_systemIds, systemId, out resolvedSystemId);
        }

        /// <summary>
        /// True if the location names an existing local file, given as a path or as a file URI.
        /// </summary>
        public static bool IsValidLocation(string location)
        {
            if (string.IsNullOrEmpty(location))
            {
                return false;
            }
            if (Uri.TryCreate(location, UriKind.Absolute, out Uri uri))
            {
                return uri.IsFile && File.Exists(uri.LocalPath);
            }
            return File.Exists(location);
        }

        /// <summary>
        /// Maps a public or system identifier known to the catalog to its location; any other
        /// identifier is resolved against the base URI as usual. The reader asks for the public
        /// identifier first and for the system identifier when that fails.
        /// </summary>
        public override Uri ResolveUri(Uri baseUri, string relativeUri)
        {
            if (relativeUri != null)
            {
                if (TryResolveDTDPublicId(relativeUri, out string location) || TryResolveDTDSystemId(relativeUri, out location))
                {
                    return new Uri(location);
                }
            }
            return base.ResolveUri(baseUri, relativeUri);
        }

        #endregion Public methods

        #region Private methods

        private static bool TryGetLocation(Dictionary<string, string> entries, string id, out string location)
        {
            if (id != null && entries.TryGetValue(id, out location))
            {
                return true;
            }
            location = string.Empty;
            return false;
        }

        /// <summary>
        /// Public identifiers compare with runs of white space collapsed to one space and leading
        /// and trailing white space removed.
        /// </summary>
        private static string NormalizePublicId(string publicId)
        {
            if (publicId == null)
            {
                return null;
            }
            return string.Join(" ", publicId.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Reads the entries of one catalog file. The first entry for an identifier wins, so the
        /// catalogs named in nextCatalog are read after all entries of the catalog naming them.
        /// </summary>
        private void LoadCatalog(Uri catalogUri, HashSet<string> loadedCatalogs)
        {
            if (!loadedCatalogs.Add(catalogUri.AbsoluteUri))
            {
                return;
            }
            XmlReaderSettings settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null
            };
            XDocument catalog;
            using (XmlReader reader = XmlReader.Create(catalogUri.LocalPath, settings))
            {
                catalog = XDocument.Load(reader);
            }
            List<Uri> nextCatalogs = new List<Uri>();
            ReadEntries(catalog.Root, catalogUri, nextCatalogs);
            foreach (Uri nextCatalog in nextCatalogs)
            {
                LoadCatalog(nextCatalog, loadedCatalogs);
            }
        }

        private void ReadEntries(XElement element, Uri baseUri, List<Uri> nextCatalogs)
        {
            XAttribute xmlBase = element.Attribute(XNamespace.Xml + "base");
            if (xmlBase != null)
            {
                baseUri = new Uri(baseUri, xmlBase.Value);
            }
            foreach (XElement child in element.Elements())
            {
                switch (child.Name.LocalName)
                {
                    case PublicElementName:
                        AddEntry(_publicIds, NormalizePublicId((string)child.Attribute(PublicIdAttributeName)), child, baseUri);
                        break;
                    case SystemElementName:
                        AddEntry(_systemIds, (string)child.Attribute(SystemIdAttributeName), child, baseUri);
                        break;
                    case NextCatalogElementName:
                        string nextCatalog = (string)child.Attribute(CatalogAttributeName);
                        if (!string.IsNullOrEmpty(nextCatalog))
                        {
                            nextCatalogs.Add(new Uri(EntryBaseUri(child, baseUri), nextCatalog));
                        }
                        break;
                    default:
                        ReadEntries(child, baseUri, nextCatalogs);
                        break;
                }
            }
        }

        private static void AddEntry(Dictionary<string, string> entries, string id, XElement entry, Uri baseUri)
        {
            string uri = (string)entry.Attribute(UriAttributeName);
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(uri) || entries.ContainsKey(id))
            {
                return;
            }
            entries.Add(id, new Uri(EntryBaseUri(entry, baseUri), uri).AbsoluteUri);
        }

        private static Uri EntryBaseUri(XElement entry, Uri baseUri)
        {
            XAttribute xmlBase = entry.Attribute(XNamespace.Xml + "base");
            return xmlBase == null ? baseUri : new Uri(baseUri, xmlBase.Value);
        }

        #endregion
    }
}
