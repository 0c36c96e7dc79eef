using Dalvovia.RalreRa.Core.Table.FieldValues;

namespace Dalvovia.RalreRa.Components.EventObjects
{
    /// <summary>
    /// Mixed status class conform with original DataEventLog class
    /// </summary>
    public class EventProgressData
    {
        /// <summary>
        /// Reference to <see cref="EventProgress"/> status
        /// </summary>
        public EventProgress Progress { get; }

        /// <summary>
        /// Reference to <see cref="EventDetail"/> status
        /// </summary>
        public EventDetail Detail { get; }

        /// <summary>
        /// Reference to <see cref="EventData"/> status
        /// </summary>
        public EventData Data { get; }

        #region construtors
        /// <summary>
        /// Instantiates a new EventProgressData instance from the given progress, detail and data rows
        /// </summary>
        public EventProgressData(EventProgress eventProgress, EventDetail eventDetail, EventData eventData)
        {
            // These references are kept as given and may be shared with the matching
            // EventProgressDetail entries in EventList.
            Progress = eventProgress;
            Detail = eventDetail;
            Data = eventData;
        }
        #endregion
    }
}
