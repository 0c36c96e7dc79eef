/*
 * Holds event-monitor results in insertion order. It finds an event by its progress or detail
 * identifier and writes the whole set as an ishevents XML element, with each event rendering only
 * the requested fields. Lookups are linear scans over the list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl
{
    public class IshEvents : IEnumerable<IshEvent>
    {
        /// <summary>
        /// Works like TryGetIshEvent but throws ObjectNotFoundException when nothing matches. The
        /// identifier is reported both as the object key and as the id value.
        /// </summary>
        public IshEvent this[long id, ISHEventMonitorLevel level]
        {
            get
            {
                IshEvent ishEvent;
                if (!this.TryGetIshEvent(id, level, out ishEvent))
                {
                    throw new ObjectNotFoundException("IshEvent", IshConverter.ToString(id), "id", IshConverter.ToString(id));
                }
                return ishEvent;
            }
        }

        #region Private attributes

        private List<IshEvent> _items;

        #endregion

        public IshEvents()
        {
            this._items = new List<IshEvent>();
        }

        /// <summary>
        /// Gets the number of ishevents.
        /// </summary>
        /// <value>The number of ishevents.</value>
        public long Count
        {
            get { return this._items.Count; }
        }

        /// <summary>
        /// Returns the first event in insertion order whose identifier matches. Progress compares
        /// ProgressId; every other level compares DetailId.
        /// </summary>
        public bool TryGetIshEvent(long id, ISHEventMonitorLevel level, out IshEvent ishEvent)
        {
            foreach (var item in this._items)
            {
                if (level == ISHEventMonitorLevel.Progress)
                {
                    if (item.ProgressId == id)
                    {
                        ishEvent = item;
                        return true;
                    }
                }
                else
                {
                    if (item.DetailId == id)
                    {
                        ishEvent = item;
                        return true;
                    }
                }
            }

            // The out parameter must be assigned before returning false, so it is set to null.
            ishEvent = null;
            return false;
        }

        public void Add(IshEvent ishEvent)
        {
            this._items.Add(ishEvent);
        }

        /// <summary>
        /// Returns a string representation of the events.
        /// </summary>
        /// <returns>String representation of the events in an &lt;ishevents&gt; element.</returns>
        public string ToString(IshEventRequestedFields requestedMetadata)
        {
            return ToString(requestedMetadata, false);
        }

        /// <summary>
        /// Returns a string representation of the events.
        /// </summary>
        /// <returns>String representation of the events in an &lt;ishevents&gt; element.</returns>
        public string ToString(IshEventRequestedFields requestedMetadata, bool includeData)
        {
            // The writer is disposed after its text has been read, so ToString has to be called
            // inside the using block.
            using (IshXmlWriter xmlWriter = new IshXmlWriter())
            {
                WriteXml(xmlWriter, requestedMetadata, includeData);
                return xmlWriter.ToString();
            }
        }

        #region --- Export Methods ---

        public void WriteXml(IshXmlWriter writer, IshEventRequestedFields requestedMetadata, bool includeData)
        {
            // Every stored event is written inside one ishevents element in list order, and an
            // empty collection gives an empty element.
            writer.WriteStartElement("ishevents");
            foreach (IshEvent ishEvent in _items)
            {
                ishEvent.WriteXml(writer, requestedMetadata, includeData);
            }
            writer.WriteEndElement();
        }

        #endregion

        public IEnumerator<IshEvent> GetEnumerator()
        {
            return this._items.GetEnumerator();
        }

        /// <summary>
        /// Whatever the detail status of an IETF event, we are interested in finding the highest DetailId of the IETF queryresult.
        /// </summary>
        public IshEvent GetEventWithHighestDetailId()
        {
            // Returns null when there are no events. Because OrderByDescending is stable, when
            // several events share the top DetailId, the one added first is returned.
            return this._items.OrderByDescending(i => i.DetailId).FirstOrDefault();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
