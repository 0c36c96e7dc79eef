namespace Dalvovia.RalreRa.Components.EventObjects
{
    /// <summary>
    /// Mixed status class conform with original DataEventLog class
    /// </summary>
    public class EventProgressDetail
    {
        /// <summary>
        /// Reference to <see cref="EventProgress"/> status
        /// </summary>
        public EventProgress Progress { get; }

        /// <summary>
        /// Reference to <see cref="EventDetail"/> status
        /// </summary>
        public EventDetail Detail { get; }

        #region construtors
        /// <summary>
        /// Instantiates a new EventProgressDetail instance from the given progress and detail rows
        /// </summary>
        public EventProgressDetail(EventProgress eventProgress, EventDetail eventDetail)
        {
            // The same EventProgress object is shared by every detail of that progress in an
            // EventList. Changing it through one entry changes it for all of them.
            Progress = eventProgress;
            Detail = eventDetail;
        }
        #endregion
    }
}
