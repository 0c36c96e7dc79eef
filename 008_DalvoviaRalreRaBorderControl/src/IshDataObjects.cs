using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.ComponentObjects;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// A container containing ish data objects, which represent the metadata of a document and allow to request the content of the document.
    /// </summary>
    public class IshDataObjects
    {
        /// <summary>
        /// The key is the language card id, so there is at most one data object per language ref.
        /// </summary>
        private readonly Dictionary<long, IshDataObject> _list;

        public IshDataObject this[long lngRef]
        {
            // An absent lngRef throws KeyNotFoundException; use TryGetValue to probe.
            get { return _list[lngRef]; }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IshDataObjects"/> class.
        /// </summary>
        /// <param name="informationSet">The information set from RalreRa containing all the objects</param>
        public IshDataObjects(ComponentInformationSet informationSet)
        {
            _list = new Dictionary<long, IshDataObject>();

            // Two revisions with the same language card id make Add throw ArgumentException, which
            // aborts construction.
            foreach (var revision in informationSet.ComponentRevisionObjects)
            { _list.Add(revision.Language.CardId, new IshDataObject(revision.Revision)); }
        }

        public IshDataObjects()
        {
            _list = new Dictionary<long, IshDataObject>();
        }

        public void Add(long lngRef, IshDataObject ishDataObject)
        {
            _list.Add(lngRef, ishDataObject);
        }

        public bool TryGetValue(long lngRef, out IshDataObject ishDataObject)
        {
            return _list.TryGetValue(lngRef, out ishDataObject);
        }

        /// <summary>
        /// Exposing GetEnumerator is enough for foreach. Enumeration follows dictionary order,
        /// which is not guaranteed to match insertion order.
        /// </summary>
        public IEnumerator<IshDataObject> GetEnumerator()
        {
            return _list.Values.GetEnumerator();
        }

        /// <summary>
        /// This method takes the current xml structure and adds all the elements in this object. It either adds the elements to the structure if it already contains some elements, or creates a new structure.
        /// </summary>
        /// <param name="xmlWriter">An xml tree which can be either appended, or used from scratch to write the xml data to.</param>
        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            // The wrapper element is written even when the list is empty.
            xmlWriter.WriteStartElement("ishdataobjects");
            foreach (IshDataObject dataObject in _list.Values)
                dataObject.GetXml(ref xmlWriter);
            xmlWriter.WriteEndElement();
        }

        public override string ToString()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter(false, null);
            GetXml(ref xmlWriter);
            xmlWriter.Close();

            return xmlWriter.ToString();
        }
    }
}
