/*
 * Builds the metadata bindings, keyed by ish field name, from the metadatabinding children of the
 * given element, and adds nothing when the element is null.
 */
using System.Xml.Linq;
using Dalvovia.RalreRa.Components.Settings.Base;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.Settings.Extension
{
    public class MetadataBindings : ContainerElement<MetadataBinding> {

        internal const string ElementName = "metadatabindings";

        
        public MetadataBindings(XElement xml): base(xml) {
            if (xml == null) return;
            foreach (XElement mdb in xml.Elements("metadatabinding")) {
                MetadataBinding value = new MetadataBinding(mdb);
                // A second binding for the same field name stops parsing with an XML parse error.
                if (ContainsKey(value.IshFieldName))
                    throw new XMLParseErrorException("Extension Configuration XML", "Duplicate metadata binding ish field '" + value.IshFieldName + "'");
                Add(value.IshFieldName, value);
            }
        }
    }
}
