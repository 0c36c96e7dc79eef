/*
 * Collects the queryenhance children of the search element into a container keyed by each entry's
 * sourceref, and adds nothing when the element is null.
 */
using System.Xml.Linq;
using Dalvovia.RalreRa.Components.Settings.Base;

namespace Dalvovia.RalreRa.Components.Settings.Extension
{
    public class Search : ContainerElement<QueryEnhance> {
        internal const string ElementName = "search";
        public Search(XElement xml) : base(xml) {
            if (xml == null) return;
            foreach (XElement qee in xml.Elements("queryenhance")) {
                QueryEnhance queryEnhance = new QueryEnhance(qee);
                Add(queryEnhance.SourceRef, queryEnhance);
            }
        }
    }
}
