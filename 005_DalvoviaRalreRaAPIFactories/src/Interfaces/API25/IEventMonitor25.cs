/*
 * Declares API25 event monitoring operations: start an event, add details with optional data and
 * progress, end it with a status, and read events back by progress id, parent progress id or
 * overview filters. An event has both a string event id and a long progress id, converted by
 * GetProgressId and TryGetEventId. Detail data can be read whole with GetEventDetail or in chunks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 EventMonitor service that the factory hands out.
    /// </summary>
    public interface IEventMonitor25 : IBaseAPI25
    {
        long GetProgressId(string eventId);
        bool TryGetEventId(long progressId, out string eventId);
        void GetEventDetail(long detailId, string xmlRequestedMetadata, bool includeData, out string xmlEventList);
        string GetEventDetail(long detailId, string xmlRequestedMetadata, bool includeData);
        /// <summary>
        /// offSet and size are passed by ref, so the call can write new values back into the
        /// caller's variables between successive chunk reads.
        /// </summary>
        void GetNextEventDetailDataChunk(long detailId, ref long offSet, ref int size, out byte[] outBytes);
        byte[] GetNextEventDetailDataChunk(long detailId, ref long offSet, ref int size);
        /// <summary>
        /// StartEvent takes a parentProgressId and maximumProgress; the void overload hands out
        /// both eventId and progressId, the other hands out eventId and returns a long in place of
        /// the progressId out parameter.
        /// </summary>
        void StartEvent(string eventType, string description, long parentProgressId, int maximumProgress, out string eventId, out long progressId);
        long StartEvent(string eventType, string description, long parentProgressId, int maximumProgress, out string eventId);
        void DeleteByProgressId(long progressId, bool deleteFailedEvents, bool deleteBusyEvents);
        /// <summary>
        /// The two RetrieveEvents methods take the same parameters and differ only in whether the
        /// list holds progress ids or parent progress ids.
        /// </summary>
        void RetrieveEventsByProgressIds(List<long> progressIds, EventLevel levelFilter, long lastDetailId, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlEventList);
        string RetrieveEventsByProgressIds(List<long> progressIds, EventLevel levelFilter, long lastDetailId, string xmlMetadataFilter, string xmlRequestedMetadata);
        void RetrieveEventsByParentProgressIds(List<long> parentProgressIds, EventLevel levelFilter, long lastDetailId, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlEventList);
        string RetrieveEventsByParentProgressIds(List<long> parentProgressIds, EventLevel levelFilter, long lastDetailId, string xmlMetadataFilter, string xmlRequestedMetadata);
        void RetrieveEventOverview(List<string> eventTypes, ProgressStatusFilter statusFilter, DateTime modifiedSince, UserFilter userFilter, string xmlRequestedMetadata, out string xmlEventList);
        string RetrieveEventOverview(List<string> eventTypes, ProgressStatusFilter statusFilter, DateTime modifiedSince, UserFilter userFilter, string xmlRequestedMetadata);
        void RetrieveEventOverviewByProgressIds(List<long> progressIds, ProgressStatusFilter statusFilter, DateTime modifiedSince, UserFilter userFilter, string xmlRequestedMetadata, out string xmlEventList);
        string RetrieveEventOverviewByProgressIds(List<long> progressIds, ProgressStatusFilter statusFilter, DateTime modifiedSince, UserFilter userFilter, string xmlRequestedMetadata);
        /// <summary>
        /// EndEvent and the WithProgress detail methods report progress as currentProgress out of
        /// maximumProgress.
        /// </summary>
        void EndEvent(long progressId, ProgressStatus status, int currentProgress, int maximumProgress);
        /// <summary>
        /// AddEventDetail takes its data as a Stream with an EventDataType and yields a long detail
        /// id, the kind GetEventDetail and GetNextEventDetailDataChunk take.
        /// </summary>
        void AddEventDetail(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, Stream data, out long detailId);
        long AddEventDetail(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, Stream data);
        void AddEventDetailWithProgress(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, Stream data, int currentProgress, int maximumProgress, out long detailId);
        long AddEventDetailWithProgress(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, Stream data, int currentProgress, int maximumProgress);
    }
}
