/*
 * Keeps an ordered list of background task data items, each wrapped as an
 * IshBackgroundTaskDataObject, and writes them as one ishbackgroundtaskdataobjects element whose
 * children each wrapped item writes for itself; ToString renders the same XML into a string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.BackgroundTaskObjects;

namespace Dalvovia.RalreRa.BorderControl.BackgroundTask
{
    /// <summary>
    /// Small Foreach-friendly collection class of the IshBackgroundTaskDataObject
    /// </summary>
    public class IshBackgroundTaskDataObjects : IEnumerable<IshBackgroundTaskDataObject>
    {
        private readonly IList<IshBackgroundTaskDataObject> _dataObjects = new List<IshBackgroundTaskDataObject>();

        public IshBackgroundTaskDataObjects()
        {
        }

        public IEnumerator<IshBackgroundTaskDataObject> GetEnumerator()
        {
            return _dataObjects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(IBackgroundTaskData backgroundTaskData)
        {
            // Null is rejected up front, so every stored wrapper holds a data item.
            if (backgroundTaskData == null) throw new ArgumentNullException(nameof(backgroundTaskData));
            _dataObjects.Add(new IshBackgroundTaskDataObject(backgroundTaskData));
        }

        /// <summary>
        /// Writes the xml representation given xmlWriter.
        /// </summary>
        /// <param name="xmlWriter"></param>
        public void WriteXml(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishbackgroundtaskdataobjects");
            // Items are written in insertion order, and an item whose data has no stream writes
            // nothing, so the enclosing element can end up empty.
            foreach (IshBackgroundTaskDataObject data in _dataObjects) data.WriteXml(xmlWriter);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns this element's xml string.
        /// </summary>
        /// <returns>Xml string.</returns>
        public override string ToString()
        {
            // A new writer is created on each call and disposed after its text is read, so each
            // call serializes the current contents afresh.
            using (IshXmlWriter xml = new IshXmlWriter(false))
            {
                WriteXml(xml);
                return xml.ToString();
            }
        }
    }
}
