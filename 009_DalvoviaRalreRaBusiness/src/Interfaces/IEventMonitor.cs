using System;
using System.IO;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Business.Interfaces
{
    /// <summary>
    /// Improves reporting to (client) applications and standardizes the various import and export libraries that run on the EventMonitor.
    /// </summary>
    public interface IEventMonitor
    {
        /// <summary>
        /// Translation function from public eventId -> internal progressId
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        long GetProgressId(string eventId);

        /// <summary>
        /// Translation function from internal progressId -> public eventId
        /// </summary>
        /// <param name="progressId"></param>
        /// <param name="eventId"></param>
        /// <returns></returns>
        bool TryGetEventId(long progressId, out string eventId);

        /// <summary>
        /// Retrieves (through ref) existing data from the EventMonitor SQL Server DB
        /// </summary>
        /// <param name="detailId">Existing eventmonitor.eventdetailinfo.DetailID to get a chunk of eventmonitor.eventdetaildata.Data</param>
        /// <param name="offSet">Requested offset in blob, will be updated to reflect end including size.</param>
        /// <param name="size">Requested size of blob chunk, will be corrected to actual size and updated as well.</param>
        /// <param name="outBytes">The I/O bound buffer to place the chunk data from the database</param>
        void GetNextEventDetailDataChunk(long detailId, ref long offSet, ref int size, out byte[] outBytes);

        /// <summary>
        /// Gets the eventData object for a specified eventDetail event
        /// </summary>
        /// <param name="detailId">detailId that must reference an eventdetail entry with dataLength in dbase</param>
        /// <returns></returns>
        IshEventDataObject GetEventDataObject(long detailId);

        /// <summary>
        /// Get the detailed information about an event.
        /// </summary>
        /// <param name="detailId">detailId is the identifier of the event for which you want the details</param>
        /// <param name="requestedMetadata">If the event is not an eventdetail, then it will do a lookup in the eventmonitor tables </param>
        /// <param name="includeData">Parameter for detail events to decide to include the related eventmonitor.eventdetail.Data or not</param>
        /// <param name="includeActions">If actions of the event should be included in the events</param>
        /// <returns>Requested list of event objects</returns>
        IshEvents GetEventDetail(long detailId, IshEventRequestedFields requestedMetadata, bool includeData, bool includeActions = false);

        /// <summary>
        /// Lookup all live or recent events based on progress identifiers
        /// </summary>
        /// <param name="progressIds">A snapshot of progressIds that should be looked up.</param>
        /// <param name="levelFilter">StartEvent's are level 0 details. EventMonitor threw EndEventException during EndEvent and the EventMonitor has no level 0 detail, hence it is optional. A level, or multiple combined with "|"-binary or operator. Removing EventLevel.Start detail behavior is DEPRECATED!</param>
        /// <param name="lastDetailId">For performant retrieval of detail events, a lastDetailId can be specified to limit cost of the query</param>
        /// <param name="requestedMetadata">ANd operator on properties 0=all properties, 1=status only, 2=progress only, 4=cancelrequest status only, 8=description and type only, 16=timestamps only, 512=action description only</param>
        /// <param name="metadataFilter">And operator on properties 0=no filter, 1=only status request during cross check, 2=only progress request during cross check.</param>
        /// <param name="includeActions">If actions of the events should be included in the rsult</param>
        /// <returns>Object containing all requested tmessage progress events</returns>
        IshEvents RetrieveEventsByProgressIds(UniqueLongList progressIds, EventLevel levelFilter, long lastDetailId, IshEventFilterFields metadataFilter, IshEventRequestedFields requestedMetadata, bool includeActions = false);

        /// <summary>
        /// Lookup all live or recent events based on parent progress identifiers
        /// </summary>
        /// <param name="parentProgressIds">A snapshot of eventmonitor.eventinfo.ParentProgressID that should be looked up.</param>
        /// <param name="levelFilter">StartEvent's are level 0 details. EventMonitor throws EndEventException during EndEvent and the EventMonitor has no level 0 detail, hence it is optional. A level, or multiple combined with "|"-binary or operator. Use EventLevel.Start if the _full event history_ is required. Please see remarks for details</param>
        /// <param name="lastDetailId">ONLY if levelFilter includes EventLevel.Detail data, then the lastDetailId can be specified to limit cost of the query, otherwise it will perform an additional select statement</param>
        /// <param name="requestedMetadata">ANd operator on properties 0=all properties, 1=status only, 2=progress only, 4=cancelrequest status only, 8=description and type only, 16=timestamps only, 512=action description only</param>
        /// <param name="metadataFilter">And operator on properties 0=no filter, 1=only status request during cross check, 2=only progress request during cross check.</param>
        /// <param name="includeActions">If actions of the events should be included in the rsult</param>
        /// <returns>Returns the requested tmessage progress events, but only with the descriptive rootprocess event and without details, continous eventcalls to RetrieveEventsByProgressIds will be neccessary</returns>
        IshEvents RetrieveEventsByParentProgressIds(UniqueLongList parentProgressIds, EventLevel levelFilter, long lastDetailId, IshEventFilterFields metadataFilter, IshEventRequestedFields requestedMetadata, bool includeActions = false);

        /// <summary>
        /// Retrieves a lightweight overview of all Events with their Progress identifiers. When progressIds are specified the query limits lookups to the requested progressIds, otherwise it returns all of them in the timespan specified.
        /// </summary>
        /// <param name="eventTypes">Results will be limited to the specified list of event types (eg. eventmonitor.eventinfo.eventtype)</param>
        /// <param name="statusFilter">Results will be limited to the status filter specified. IMPORTANT IN CASE OF YOU SPECIFY USERFILTER AS WELL, otherwise STATUSFIAL WILL ALWAYS LIMKIT YOUR RESULT SET</param>
        /// <param name="modifiedSince">Lower bound timespan for the results, comparison in database will be performed like eventmonitor.eventinfo.moddts >= _timespan_</param>
        /// <param name="userFilter">Results will be limited to events' the specified user. Be careful with StatusFilter.Fail setting, as you will be missing events not undergone by this specific user. One can still combine this with a StatusFilter for a OR path of events and this status for the specified user.</param>
        /// <param name="requestedMetadata">See description at RetrieveEventsByProgressIds</param>
        /// <returns>Returns the requested tmessage progress events (all properties), but only with the descriptive rootprocess event and without details, continous eventcalls to RetrieveEventsByParentProgressIds will be neccessary</returns>
        IshEvents RetrieveEventOverview(UniqueStringList eventTypes, ProgressStatusFilter statusFilter, DateTime? modifiedSince, Dalvovia.RalreRa.Core.UserFilter userFilter, IshEventRequestedFields requestedMetadata);

        /// <summary>
        /// Retrieves a lightweight overview of all Events with their Progress identifiers. When progressIds are specified the query limits lookups to the requested progressIds, otherwise it returns all of them in the timespan specified.
        /// </summary>
        /// <param name="progressIds">Results will be limited to the specified list of progress ids</param>
        /// <param name="statusFilter">See description at RetrieveEventOverview(eventTypes....)</param>
        /// <param name="modifiedSince">See description at RetrieveEventOverview(eventTypes....)</param>
        /// <param name="userFilter">See description at RetrieveEventOverview(eventTypes....)</param>
        /// <param name="requestedMetadata">See description at RetrieveEventOverview(eventTypes....)</param>
        /// <returns></returns>
        IshEvents RetrieveEventOverview(UniqueLongList progressIds, ProgressStatusFilter statusFilter, DateTime? modifiedSince, Dalvovia.RalreRa.Core.UserFilter userFilter, IshEventRequestedFields requestedMetadata);

        /// <summary>
        /// Starts a new event
        /// </summary>
        /// <param name="eventType">eventType must identify the component having it's fingerprints on the data being acted on, eg. TRA or eventType format of some other operator already organized events in the past like format+"Import"</param>
        /// <param name="description">A description to provide details to end users to track what happened, eg. target component scheduler can provide granular descriptions per operation, given this eventType/description combination client apps can visualize timegraphs and error reports handled by the support team</param>
        /// <param name="parentProgressId">Reference to establish hierarchy relations</param>
        /// <param name="maximumProgress">Will be read from the event itself when it sends it with StartEvent call, otherwise it was store in [eventinfo] and initiall retrieved through member variable and subsequent calls ReadParentProgress</param>
        /// <param name="eventId">This argument will be filled with the Unique and NEW eventid created on the fly</param>
        /// <returns></returns>
        long StartEvent(string eventType, string description, long parentProgressId, int maximumProgress, ref string eventId);

        /// <summary>
        /// Example starting a root event
        /// </summary>
        /// <param name="eventType">eventType must identify the component having it's fingerprints on the data being acted on, eg. TRA or eventType format of some other operator already organized events in the past like format+"Import"</param>
        /// <param name="description">A description to provide details to end users to track what happened, eg. target component scheduler can provide granular descriptions per operation, given this eventType/description combination client apps can visualize timegraphs and error reports handled by the support team</param>
        /// <param name="eventId">This argument will be filled with the Unique and NEW eventid created on the fly</param>
        /// <returns></returns>
        long StartEvent(string eventType, string description, ref string eventId);

        /// <summary>
        /// Completes an event log, will calculate a new status through taking over the (new) status or record the existing on in database
        /// </summary>
        /// <param name="progressId">Like in all other stored procedures progressId pointing to an existing progress entry on which the 'progress' should be updated</param>
        /// <param name="status">Requests an update of the status to have the status specified from now on</param>
        /// <param name="currentProgress">Updates the eventmonitor.eventinfo table</param>
        /// <param name="maximumProgress">Updates the eventmonitor.eventinfo table</param>
        void EndEvent(long progressId, ProgressStatus status, int currentProgress, int maximumProgress);

        /// <summary>
        /// Completes an event log, will calculate a new status through taking over the (new) status or record the existing on in database
        /// </summary>
        /// <param name="progressId">Like in all other stored procedures progressId pointing to an existing progress entry on which the 'progress' should be updated</param>
        /// <param name="status">Requests an update of the status to have the status specified from now on</param>
        /// <param name="currentProgress">Updates the eventmonitor.eventinfo table, when not important put it on null</param>
        /// <param name="maximumProgress">Updates the eventmonitor.eventinfo table, when not important put it on null</param>
        void EndEvent(long progressId, ProgressStatus status, int? currentProgress, int? maximumProgress);

        /// <summary>
        /// Correclty receiving in the eventmonitor.eventdetaildata the data parameter.
        /// </summary>
        /// <param name="progressId">Parent progressId (WinNT FAST stealing focus for processes = eg. GUI app calling something else like 'Find this text')</param>
        /// <param name="level">eventmonitor.eventdetailinfo.EventLevel, if working on non-default level, then specify the Troubleshoot Filter in your StartEvent as well other wise no rights to write to it. Please be carefull using EventLevel.Start </param>
        /// <param name="action">Turned to 'description' string of eventmonitor.eventdetailinfo.DetailDescription, in the future we recommend to adopt dbase (and the additional parameter) so the action string completely ends in the dedicated field</param>
        /// <param name="description">This parameter will be ignored</param>
        /// <param name="status">eventmonitor.eventdetailinfo.StatusID</param>
        /// <param name="dataType">the value can be null, otherwise eventmonitor.eventdetailinfo.BLOB</param>
        /// <param name="data">null -> no data blob saved (split code change in the past also including link between eventdetailinfo AND eventdetaildata which we are assuming in all our optimal 'get eventdetail include data SQL queries above)</param>
        /// <param name="throwError">If true, exception will be thrown in case that dataparam is size 0</param>
        void AddEventDetail(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, Stream data, bool throwError);

        /// <summary>
        /// Example that adds an event detail without progress (progress updates will be done separately with EndEvent calls)
        /// </summary>
        /// <param name="progressId">Parent progressId (WinNT FAST stealing focus for processes = eg. GUI app calling something else like 'Find this text')</param>
        /// <param name="level">Recommended EventLevel.Detail, or EventLevel.Troubleshoot (requires eiter a default level to be directly logged, or you setup a non-default level' filter'</param>
        /// <param name="action">Turned to 'description' string of eventmonitor.eventdetailinfo.DetailDescription, in the future we recommend to adopt dbase (and the additional parameter) so the action string completely ends in the dedicated field</param>
        /// <param name="description">This parameter will be ignored</param>
        /// <param name="status">eventmonitor.eventdetailinfo.StatusID</param>
        /// <param name="dataType">the value can be null, otherwise eventmonitor.eventdetailinfo.BLOB</param>
        /// <param name="data">null -> no data blob saved (split code change in the past also including link between eventdetailinfo AND eventdetaildata which we are assuming in all our optimal 'get eventdetail include data SQL queries above)</param>
        /// <returns>Supported so detaileventlogs can have children (if neccessary) and can progress the overviewprogress wheather in their root or level0 detail with progress</returns>
        long AddEventDetail(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, Stream data);

        /// <summary>
        /// EventDetailsWithProgress: progress events recommended on EventLevel.Root (supported on level 0 as well)
        /// </summary>
        /// <param name="progressId">Parent progressId (WinNT FAST stealing focus for processes = eg. GUI app calling something else like 'Find this text')</param>
        /// <param name="level">Recommended EventLevel.Detail, or EventLevel.Troubleshoot (requires eiter a default level to be directly logged, or you setup a non-default level' filter'</param>
        /// <param name="action">Turned to 'description' string of eventmonitor.eventdetailinfo.DetailDescription, in the future we recommend to adopt dbase (and the additional parameter) so the action string completely ends in the dedicated field</param>
        /// <param name="description">This parameter will be ignored</param>
        /// <param name="status">eventmonitor.eventdetailinfo.StatusID</param>
        /// <param name="dataType">the value can be null, otherwise eventmonitor.eventdetailinfo.BLOB</param>
        /// <param name="data">null -> no data blob saved (split code change in the past also including link between eventdetailinfo AND eventdetaildata which we are assuming in all our optimal 'get eventdetail include data SQL queries above)</param>
        /// <param name="currentProgress">Updates this event's detail parent for a quick overview on all root event details without details joins</param>
        /// <param name="maximumProgress">Updates this event's detail parent for a quick overview on all root event details without details joins</param>
        /// <returns>Supported so detaileventlogs can have children (if neccessary) and can progress the overviewprogress wheather in their root or level0 detail with progress</returns>
        long AddEventDetail(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, Stream data, int? currentProgress, int? maximumProgress);

        /// <summary>
        /// EventDetailsWithProgress:   AVOID!! PROGRESS CROSS CHECK ALSO THROWN AWAY BECAUSE 'END' WAS CALLED ALREADY
        /// </summary>
        /// <param name="progressId">Parent progressId (WinNT FAST stealing focus for processes = eg. GUI app calling something else like 'Find this text')</param>
        /// <param name="level">Recommended EventLevel.Detail, or EventLevel.Troubleshoot (requires eiter a default level to be directly logged, or you setup a non-default level' filter'</param>
        /// <param name="action">Turned to 'description' string of eventmonitor.eventdetailinfo.DetailDescription, in the future we recommend to adopt dbase (and the additional parameter) so the action string completely ends in the dedicated field</param>
        /// <param name="description">This parameter will be ignored</param>
        /// <param name="status">eventmonitor.eventdetailinfo.StatusID</param>
        /// <param name="dataType">the value can be null, otherwise eventmonitor.eventdetailinfo.BLOB</param>
        /// <param name="data">null -> no data blob saved (split code change in the past also including link between eventdetailinfo AND eventdetaildata which we are assuming in all our optimal 'get eventdetail include data SQL queries above)</param>
        /// <param name="currentProgress">Updates this event's detail parent for a quick overview on all root event details without details joins</param>
        /// <param name="maximumProgress">Updates this event's detail parent for a quick overview on all root event details without details joins</param>
        /// <returns>Supported so detaileventlogs can have children (if neccessary) and can progress the overviewprogress wheather in their root or level0 detail with progress</returns>
        long AddEventDetailWithProgress(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, Stream data, int currentProgress, int maximumProgress);

        /// <summary>
        /// Delete the specified progress references in eventmonitor database. Upon deletion the Progress records with the Ref are removed from the eventinfo table, as well as the related detail records and associated blob records.
        /// </summary>
        /// <param name="progressId">The progress id of the record(s). A progress id can represent more than one record in the eventinfo table.</param>
        /// <param name="deleteFailedEvents">If the progress id constains a referenced EventInfoObect that has the status of false, this value if set to True will cause the event to not be Deleted.</param>
        /// <param name="deleteBusyEvents">If the progress id constains a referenced EventInfoObect that has the status of busy, this value if set to True will cause the event to not be Deleted.</param>
        void DeleteByProgressId(long progressId, bool deleteFailedEvents, bool deleteBusyEvents);

        /// <summary>
        /// PRIVATE from within EventMonitor to create a high performance event BUT BORDERCONSROL PRIVATE
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="description"></param>
        /// <param name="parentProgressId"></param>
        /// <param name="maximumProgress"></param>
        /// <param name="eventId"></param>
        /// <returns></returns>
        long CreateEvent(string eventType, string description, long? parentProgressId, int? maximumProgress, ref string eventId);
    }
}
