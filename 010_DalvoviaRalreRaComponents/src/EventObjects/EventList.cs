/*
 * Turns a filter result set into three id-keyed dictionaries of event progress, detail and data
 * rows. Each entry always yields a progress row, keyed by ProgressId. It yields a detail row,
 * keyed by DetailId, when the requested level is deeper than Progress, and a data row, also keyed
 * by DetailId, when it is deeper than Detail. Repeated ids reuse the row already stored, so the
 * pair and triple wrappers share one EventProgress and one EventDetail instance.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.EventMonitor.Selector;

namespace Dalvovia.RalreRa.Components.EventObjects
{
    /// <summary>
    /// Collection(dictionary) of EventProgress, EventProgressDetail and EventProgressData objects
    /// </summary>
    public class EventList
    {
        /// <summary>
        /// Collects all progress status items
        /// </summary>
        public Dictionary<long, EventProgress> ProgressList { get; }

        /// <summary>
        /// Collects all detail status items
        /// </summary>
        public Dictionary<long, EventProgressDetail> DetailList { get; }

        /// <summary>
        /// Collects all data
        /// </summary>
        public Dictionary<long, EventProgressData> DataList { get; }

        /// <summary>
        /// EventList instantiator, initializes the dictionary's
        /// </summary>
        public EventList()
        {
            ProgressList = new Dictionary<long, EventProgress>();
            DetailList = new Dictionary<long, EventProgressDetail>();
            DataList = new Dictionary<long, EventProgressData>();
        }

        /// <summary>
        /// Loads a EventMonitorFilterResultSet into the EventList
        /// </summary>
        /// <param name="results">EventMonitorFilterResultSet to load into the EventList</param>
        public void Add(EventMonitorFilterResultSet results)
        {
            foreach (EventMonitorFilterResultSetEntry resultItem in results)
            {
                // Level.Progress is always true, simple assumption
                EventProgress eventProgress;
                // A progress row is built only the first time its ProgressId appears; later
                // entries reuse it, so every wrapper for that progress points at the same object.
                if (!ProgressList.TryGetValue(resultItem.ProgressId, out eventProgress))
                {
                    eventProgress = new EventProgress(resultItem);
                    ProgressList.Add(eventProgress.ProgressId, eventProgress);
                }
                // A Progress-level entry stops here and adds nothing to DetailList or DataList.
                if (resultItem.RequestedLevel != ISHEventMonitorLevel.Progress)
                {
                    EventDetail eventDetail;
                    EventProgressDetail eventProgressDetail;
                    // A repeated DetailId skips building a new EventDetail and takes the stored
                    // one instead.
                    if (!DetailList.TryGetValue(resultItem.DetailId, out eventProgressDetail))
                    {
                        eventDetail = new EventDetail(resultItem);

                        eventProgressDetail = new EventProgressDetail(eventProgress, eventDetail);

                        DetailList.Add(eventDetail.DetailId, eventProgressDetail);
                    }
                    else
                    {
                        // Reusing the stored detail lets the data wrapper below share it rather
                        // than hold a copy.
                        eventDetail = eventProgressDetail.Detail;
                    }
                    // At most one data row per DetailId, for example two entries with DetailId 7
                    // produce a single EventProgressData.
                    if (resultItem.RequestedLevel != ISHEventMonitorLevel.Detail && !DataList.ContainsKey(resultItem.DetailId))
                    {
                        EventData eventData = new EventData(resultItem);
                        EventProgressData eventProgressData = new EventProgressData(eventProgress, eventDetail, eventData);
                        DataList.Add(eventData.DetailId, eventProgressData);
                    }
                }
            }
        }
    }
}
