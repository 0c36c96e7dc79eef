using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.EventMonitor
{
    /// <summary>
    /// Wrapper for the ishevents reply. The list is created at construction and stays empty when
    /// there are no ishevent elements.
    /// </summary>
    public class EventDetailList : ISerializableModel
    {
        [MappingXPath("/ishevents", "", true)]
        public IList<EventDetail> EventDetails => _eventDetails;

        private List<EventDetail> _eventDetails = new List<EventDetail>();
    }
}
