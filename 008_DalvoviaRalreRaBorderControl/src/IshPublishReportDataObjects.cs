using System.Collections;
using System.Collections.Generic;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.BorderControl.Helpers;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// This object represents a PublishReport report-data-object.
    /// </summary>
    public class IshPublishReportDataObjects
    {
        /// <summary>
        /// Keyed by language ref. The indexer throws KeyNotFoundException for an unknown ref, while
        /// TryGet returns false.
        /// </summary>
        private Dictionary<long,IshPublishReportDataObject> _list;

        /// <summary>
        /// Indexer
        /// </summary>
        /// <param name="lngRef"></param>
        public IshPublishReportDataObject this[long lngRef] => _list[lngRef];

        /// <summary>
        /// Tries to find the IshPublishReportDataObject for a given lngRef
        /// </summary>
        /// <param name="lngRef">The lngref of the IshPublishReportDataObject you are looking for.</param>
        /// <param name="ishPublishReportDataObject">The IshPublishReportDataObject</param>
        /// <returns>True if lngRef was found</returns>
        public bool TryGet(long lngRef, out IshPublishReportDataObject ishPublishReportDataObject) => _list.TryGetValue(lngRef, out ishPublishReportDataObject);

        /// <summary>
        /// Creates a new instance of the IshPublishReportDataObjects class
        /// </summary>
        public IshPublishReportDataObjects()
        {
            // Starts empty. Entries are added only through Add.
            _list = new Dictionary<long,IshPublishReportDataObject>();
        }

        /// <summary>
        /// Adds a new IshPublishReportDataObject
        /// </summary>
        /// <param name="lngRef"></param>
        /// <param name="ishPublishReportDataObject"></param>
        public void Add(long lngRef, IshPublishReportDataObject ishPublishReportDataObject)
        {
            // A repeated lngRef throws ArgumentException. The key is this argument, not the
            // object's IshLngRef.
            _list.Add(lngRef, ishPublishReportDataObject);
        }

        /// <summary>
        /// Gets an enumerator that can iterate through the IshPublishReportDataObject.
        /// </summary>
        public IEnumerator<IshPublishReportDataObject> GetEnumerator()
        {
            // Enumerates the values only, in unspecified dictionary order.
            return _list.Values.GetEnumerator();
        }

        /// <summary>
        /// Gets the Xml representation of the list
        /// </summary>
        /// <param name="xmlWriter">So it can be inserted in the Xml stream</param>
        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishpublishreportdataobjects");
            // Output order follows the dictionary and is not guaranteed.
            foreach (IshPublishReportDataObject ishObject in _list.Values)
            {
                ishObject.GetXml(ref xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Gets the string of Xml
        /// </summary>
        /// <returns>Gets the string of xml representing the IshObject</returns>
        public override string ToString()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }
    }
}
