/*
 * Parses an extension configuration XML string once and exposes its metadata bindings, sources and
 * search sections as keyed containers built lazily on first access. Lookups resolve a field name
 * to its metadata binding, then follow that binding's sourceref to the source element, and throw
 * when either link is missing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.Settings.Extension
{
    public class ExtensionXmlConfiguration
    {
        // inits
        private readonly XDocument _xml;
        /// <summary>
        /// Each container is cached after its first build from the matching child of the root; when
        /// that child is absent, the container is constructed from null.
        /// </summary>
        private MetadataBindings _metadataBindings;
        private Sources _sources;
        private Search _search;
        
        // properties
        public MetadataBindings MetadataBindings => _metadataBindings ?? (_metadataBindings = new MetadataBindings(_xml.Root?.Element("metadatabindings")));

        public Sources Sources =>  _sources ?? (_sources = new Sources(_xml.Root?.Element("sources")));

        public Search Search => _search ?? (_search = new Search(_xml.Root?.Element("search")));
        // construction
        public ExtensionXmlConfiguration(string extensionConfiguration) {
            if (string.IsNullOrEmpty(extensionConfiguration)) {
                throw new RequiredParameterNotFoundException("ExtensionConfiguration", "");
            }
            // PreserveWhitespace keeps the whitespace inside elements, so inner XML read later
            // from source parameters keeps its layout; malformed text makes Parse throw.
            _xml = XDocument.Parse(extensionConfiguration, LoadOptions.PreserveWhitespace);
        }
        
        // methods
        public Source GetSource(string fieldName) {
            if (!MetadataBindings.TryGetValue(fieldName, out var metadataBinding))
                throw new MissingMetadataBindingException(fieldName);
            if (!Sources.TryGetValue(metadataBinding.SourceRef, out var source))
                throw new ConfigurationRequiredParameterValueNotCorrectException("sourceref", metadataBinding.SourceRef, "There is no matching 'source' element with id=" + metadataBinding.SourceRef);
            return source;
        }

        /// <summary>
        /// Groups the requested fields by the source their bindings point to: fields A and B bound
        /// to sourceref s1 and C bound to s2 give {s1: [A, B], s2: [C]}. Every field is checked for
        /// a binding before any grouping, so one unknown field fails the whole call.
        /// </summary>
        public Dictionary<Source, IEnumerable<string>> GetSources(IEnumerable<string> fieldNames) {
            var result = new Dictionary<Source, IEnumerable<string>>();
            var metadataBindings = new List<MetadataBinding>();
            foreach (var fieldName in fieldNames) {
                if (!MetadataBindings.TryGetValue(fieldName, out var metadataBinding))
                    throw new MissingMetadataBindingException(fieldName);
                metadataBindings.Add(metadataBinding);
            }
            var groupedBy = metadataBindings.GroupBy(x => x.SourceRef);
            foreach (var grouped in groupedBy) {
                if (!Sources.TryGetValue(grouped.Key, out var source))
                    throw new ConfigurationRequiredParameterValueNotCorrectException("sourceref", grouped.Key, "There is no matching 'source' element with id=" + grouped.Key);
                // The Select is deferred, so the field names are produced only when the caller
                // enumerates them.
                result.Add(source, grouped.ToList().Select(x => x.IshFieldName));
            }
            return result;
        }
    }
}
