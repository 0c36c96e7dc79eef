/*
 * Describes one event detail read from an ishevent element, with each property filled from the
 * XPath in its MappingXPath attribute. Fields under ishfields are picked by both name and level,
 * so progress-level and detail-level fields with the same name land in different properties.
 * Enum-typed properties name a converter that turns the field text into the enum.
 */
using System;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.EventMonitor
{
    [MappingXPath("/ishevents/ishevent", SchemaType = typeof(EventDetailList))]
    public class EventDetail : ISerializableModel
    {
        [MappingXPath("/ishevent", "ishprogressref")]
        public long ProgressId { get; set; }

        [MappingXPath("/ishevent", "ishdetailref")]
        public long DetailId { get; set; }

        /// <summary>
        /// EventId is read at progress level, while most of the other fields come from the detail
        /// level.
        /// </summary>
        [MappingXPath("/ishevent/ishfields/ishfield[@name='EVENTID' and @level='progress']")]
        public string EventId { get; set; }

        [MappingXPath("/ishevent/ishfields/ishfield[@name='DESCRIPTION' and @level='detail']")]
        public string Description { get; set; }

        [MappingXPath("/ishevent/ishfields/ishfield[@name='CREATIONDATE' and @level='detail']")]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// STATUS appears twice. Only the level filter separates this progress status from the
        /// detail status below, and each one uses its own converter.
        /// </summary>
        [MappingXPath("/ishevent/ishfields/ishfield[@name='STATUS' and @level='progress']")]
        [ValueConvertor(typeof(EventProgressStatusConverter))]
        public EventProgressStatus EventStatus { get; set; }

        [MappingXPath("/ishevent/ishfields/ishfield[@name='STATUS' and @level='detail']")]
        [ValueConvertor(typeof(EventDetailStatusConverter))]
        public EventDetailStatus Status { get; set; }

        [MappingXPath("/ishevent/ishfields/ishfield[@name='HOSTNAME' and @level='detail']")]
        public string HostName { get; set; }

        [MappingXPath("/ishevent/ishfields/ishfield[@name='PROCESSID' and @level='detail']")]
        public int ProcessId { get; set; }

        [MappingXPath("/ishevent/ishfields/ishfield[@name='THREADID' and @level='detail']")]
        public int ThreadId { get; set; }

        [MappingXPath("/ishevent/ishfields/ishfield[@name='ACTION' and @level='detail']")]
        public string Action { get; set; }

        /// <summary>
        /// EventDataTypeConverter parses this field by enum member name.
        /// </summary>
        [MappingXPath("/ishevent/ishfields/ishfield[@name='EVENTDATATYPE' and @level='detail']")]
        [ValueConvertor(typeof(EventDataTypeConverter))]
        public EventDataType DataType { get; set; }

        [MappingXPath("/ishevent/ishfields/ishfield[@name='EVENTDATASIZE' and @level='detail']")]
        public long Size { get; set; }

        [MappingXPath("/ishevent/ishfields/ishfield[@name='EVENTLEVEL' and @level='detail']")]
        [ValueConvertor(typeof(EventDetailLevelConverter))]
        public EventDetailLevel Level { get; set; }
    }
}
