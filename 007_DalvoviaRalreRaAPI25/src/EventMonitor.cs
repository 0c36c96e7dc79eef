/*
 * Exposes event monitoring (looking up progress and event ids, reading event details and their
 * data in chunks, listing events, and starting, ending, annotating and deleting events) to API
 * callers by wrapping one business-layer monitor. Primitive and list inputs are passed through
 * NumericStandard and StringParser helpers, and XML inputs are checked with Schema.Validate. The
 * normalised values, and enums converted with ToCore, go to the business monitor. Returned event
 * collections are turned into XML with ToString and checked against the ISHEvents schema before
 * they are handed back. Each Obsolete overload with an out parameter only forwards to the
 * value-returning overload of the same name.
 */
using System;
using System.Collections.Generic;

using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;
using Dalvovia.RalreRa.API.Interfaces.Base;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;
using EventLevel = Dalvovia.RalreRa.API.Enumerations.API25.EventLevel;
using DetailStatus = Dalvovia.RalreRa.API.Enumerations.API25.DetailStatus;
using EventDataType = Dalvovia.RalreRa.API.Enumerations.API25.EventDataType;
using ProgressStatus = Dalvovia.RalreRa.API.Enumerations.API25.ProgressStatus;
using ProgressStatusFilter = Dalvovia.RalreRa.API.Enumerations.API25.ProgressStatusFilter;
using UserFilter = Dalvovia.RalreRa.API.Enumerations.API25.UserFilter;

namespace Dalvovia.RalreRa.API25
{
    /// <summary>
    /// API 2.5 facade over the business event monitor. Every public method follows the same order:
    /// log entry, InitializeMethod, normalise and validate the input, delegate, validate the
    /// output, log exit. Any exception is logged together with its inputs and rethrown as
    /// RalreRaException.
    /// </summary>
    public class EventMonitor : APIClass, IEventMonitor25
    {
        /// <summary>
        /// Fully qualified because this API class has the same simple name as the business-layer
        /// class it wraps; every public method delegates to this single instance, which is created
        /// once in the constructor and never replaced.
        /// </summary>
        private readonly Dalvovia.RalreRa.Business.EventMonitor _eventMonitor;

        /// <summary>
        /// Chains to the other constructor with true, so the base class is asked to initialise the
        /// call context.
        /// </summary>
        public EventMonitor()
            : this(true)
        { }

        /// <summary>
        /// The flag goes straight to the APIClass base constructor before the business monitor is
        /// built.
        /// </summary>
        public EventMonitor(bool initializeCallContext)
            : base(initializeCallContext)
        {
            // A failure while creating the business monitor is logged with no variables and
            // rethrown as RalreRaException, so callers see the same exception type as from the
            // other methods.
            try
            {
                _eventMonitor = new Dalvovia.RalreRa.Business.EventMonitor();
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw new RalreRaException(ex);
            }
        }

        /// <summary>
        /// Returns the progress id that the business monitor holds for an event id.
        /// </summary>
        public long GetProgressId(string eventId)
        {
            TimerToken timerToken = LogService.MethodEnter(new[] { "eventId" }, new object[] { eventId });
            InitializeMethod();
            try
            {
                // The parsed string replaces the argument, so the business call and any error log
                // use the normalised value rather than the raw input.
                eventId = StringParser.ParseString("eventId", eventId, false, true);
                // The id is also logged at info level before it is returned, so the log shows the
                // result of each successful lookup.
                long outProgressId = _eventMonitor.GetProgressId(eventId);
                LogService.InfoVariables("outProgressId", outProgressId);
                return outProgressId;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("eventId", eventId);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Reverse lookup of GetProgressId; the bool result comes straight from the business
        /// TryGetEventId and says whether an event id was found for the progress id.
        /// </summary>
        public bool TryGetEventId(long progressId, out string eventId)
        {
            // Given a value up front so the out parameter has one on every path, before logging or
            // validation can run.
            eventId = null;
            
            TimerToken timerToken = LogService.MethodEnter(new[] { "progressId" }, new object[] { progressId });
            InitializeMethod();
            try
            {
                // The conformed id replaces the argument, so both the business call and the error
                // log see the adjusted value.
                progressId = NumericStandard.ConformCardId("progressId", progressId);
                
                // The business call writes eventId directly through its own out parameter; no
                // extra mapping happens here.
                return _eventMonitor.TryGetEventId(progressId, out eventId);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("progressId", progressId);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// The false argument makes use of this overload a compiler warning rather than an error;
        /// it only copies the result of the value-returning overload into the out parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetEventDetail(long detailId, string xmlRequestedMetadata, bool includeData, out string xmlEventList)
        {
            xmlEventList = GetEventDetail(detailId, xmlRequestedMetadata, includeData);
        }

        /// <summary>
        /// Returns one event detail as ISHEvents XML; includeData is passed both to the business
        /// lookup and to ToString, so it controls whether data is fetched and whether it is written
        /// out.
        /// </summary>
        public string GetEventDetail(long detailId, string xmlRequestedMetadata, bool includeData)
        {
            TimerToken timerToken = LogService.MethodEnter(new[] { "detailId" }, new object[] { detailId });
            InitializeMethod();
            // Starts as an empty string so that the catch block can always read its Length, even
            // when the failure happens before any result exists.
            string xmlEventList = String.Empty;
            try
            {
                // Kept in a separate local, so the catch block logs the detailId that the caller
                // passed rather than the conformed value.
                long conformDetailId = NumericStandard.ConformCardId("detailId", detailId);
                // The requested-fields XML is passed by ref, so the validated value replaces the
                // caller's string before it is parsed into IshEventRequestedFields.
                Schema.Validate(SchemaId.ISHEventRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshEventRequestedFields ishRequestedData = new IshEventRequestedFields(xmlRequestedMetadata);
                // The same requested-fields object is used to query and to serialise, so the XML
                // holds only the fields that were asked for.
                xmlEventList = _eventMonitor.GetEventDetail(conformDetailId, ishRequestedData, includeData, false).ToString(ishRequestedData, includeData);

                // The output is validated after serialisation; a result that does not match the
                // ISHEvents schema turns into a RalreRaException instead of being returned.
                Schema.Validate(SchemaId.ISHEvents, "xmlEventList", xmlEventList);
                LogService.InfoVariables("xmlEventList", xmlEventList.Length);
                return xmlEventList;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("detailId", detailId);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                LogService.ErrorVariables("includeData", includeData);
                // Only the length of the XML is logged, never its content; it is zero when the
                // failure came before serialisation finished.
                LogService.ErrorVariables("xmlEventList", xmlEventList.Length);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)] 
        public void GetNextEventDetailDataChunk(long detailId, ref long offSet, ref int size, out byte[] outBytes)
        {
            outBytes = GetNextEventDetailDataChunk(detailId, ref offSet, ref size);
        }

        /// <summary>
        /// Reads the next block of a detail's data; offSet and size are passed by ref to the
        /// business call, so after return they hold whatever values it wrote, and the caller sees
        /// them.
        /// </summary>
        public byte[] GetNextEventDetailDataChunk(long detailId, ref long offSet, ref int size)
        {
            TimerToken timerToken = LogService.MethodEnter(new[] { "detailId", "offSet", "size" }, new object[] { detailId, offSet, size });
            InitializeMethod();
            try
            {
                NumericStandard.ConformCardId("detailId", detailId);
                byte[] outBytes;
                // The bytes come back through the business layer's out parameter and are returned
                // unchanged.
                _eventMonitor.GetNextEventDetailDataChunk(detailId, ref offSet, ref size, out outBytes);
                return outBytes;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("detailId", detailId);
                // Because offSet and size are ref, these error entries show their values as they
                // stood when the failure happened, which may differ from the values logged on
                // entry.
                LogService.ErrorVariables("offSet", offSet);
                LogService.ErrorVariables("size", size);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void RetrieveEventsByProgressIds(List<long> progressIds, EventLevel levelFilter, long lastDetailId, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlEventList)
        {
            xmlEventList = RetrieveEventsByProgressIds(progressIds, levelFilter, lastDetailId, xmlMetadataFilter, xmlRequestedMetadata);
        }

        /// <summary>
        /// Returns ISHEvents XML for the events under the given progress ids, filtered by level, by
        /// the metadata filter and by a last detail id.
        /// </summary>
        public string RetrieveEventsByProgressIds(List<long> progressIds, EventLevel levelFilter, long lastDetailId, string xmlMetadataFilter, string xmlRequestedMetadata)
        {
            TimerToken timerToken = LogService.MethodEnter(new[] { "progressIds", "levelFilter", "lastDetailId" }, new object[] { progressIds, levelFilter, lastDetailId });
            InitializeMethod();
            try
            {
                // Parsing the list into a UniqueLongList drops duplicate ids; the count of this
                // parsed list, not the input list, decides which branch runs below.
                UniqueLongList dedupProgressIds = StringParser.ParseLongList("progressIds", progressIds, false);
                // Conformed before the branch, so lastDetailId is handled the same way whether or
                // not any ids remain.
                long conformLastDetailId = NumericStandard.Conform("lastDetailId", lastDetailId, true, true);
                string xmlEventListString;
                // The two XML filters are validated and parsed only when there is at least one id,
                // so with an empty id list malformed filter XML does not cause an error.
                if (dedupProgressIds.Count > 0)
                {
                    Schema.Validate(SchemaId.ISHEventFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                    Schema.Validate(SchemaId.ISHEventRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                    IshEventFilterFields ishMetadataFilter = new IshEventFilterFields(xmlMetadataFilter);
                    IshEventRequestedFields ishRequestedData = new IshEventRequestedFields(xmlRequestedMetadata);
                    xmlEventListString = _eventMonitor.RetrieveEventsByProgressIds(dedupProgressIds, levelFilter.ToCore(), conformLastDetailId, ishMetadataFilter, ishRequestedData, false).ToString(ishRequestedData);
                }
                else
                {
                    // With no ids the result is an empty IshEvents collection serialised to XML,
                    // and the business monitor is not called at all.
                    xmlEventListString = new IshEvents().ToString();
                }
                // Both branches pass through the same output validation, so even the empty result
                // has to match the ISHEvents schema.
                Schema.Validate(SchemaId.ISHEvents, "xmlEventList", xmlEventListString);
                return xmlEventListString;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("progressIds", progressIds);
                LogService.ErrorVariables("levelFilter", levelFilter);
                LogService.ErrorVariables("lastDetailId", lastDetailId);
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void RetrieveEventsByParentProgressIds(List<long> parentProgressIds, EventLevel levelFilter, long lastDetailId, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlEventList)
        {
            xmlEventList = RetrieveEventsByParentProgressIds(parentProgressIds, levelFilter, lastDetailId, xmlMetadataFilter, xmlRequestedMetadata);
        }

        /// <summary>
        /// Works like RetrieveEventsByProgressIds, but the ids go to the business
        /// RetrieveEventsByParentProgressIds, and the empty-list shortcut and the validation order
        /// are the same.
        /// </summary>
        public string RetrieveEventsByParentProgressIds(List<long> parentProgressIds, EventLevel levelFilter, long lastDetailId, string xmlMetadataFilter, string xmlRequestedMetadata)
        {
            TimerToken timerToken = LogService.MethodEnter(new[] { "parentProgressIds", "levelFilter", "lastDetailId" }, new object[] { parentProgressIds, levelFilter, lastDetailId });
            InitializeMethod();
            try
            {
                UniqueLongList dedupParentProgressIds = StringParser.ParseLongList("parentProgressIds", parentProgressIds, false);
                long conformLastDetailId = NumericStandard.Conform("lastDetailId", lastDetailId, true, true);
                string xmlEventListString;
                // An empty parent id list after deduplication skips both filter validations and
                // the business call, and produces an empty event list.
                if (dedupParentProgressIds.Count > 0)
                {
                    Schema.Validate(SchemaId.ISHEventFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                    Schema.Validate(SchemaId.ISHEventRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                    IshEventFilterFields ishMetadataFilter = new IshEventFilterFields(xmlMetadataFilter);
                    IshEventRequestedFields ishRequestedData = new IshEventRequestedFields(xmlRequestedMetadata);
                    xmlEventListString = _eventMonitor.RetrieveEventsByParentProgressIds(dedupParentProgressIds, levelFilter.ToCore(), conformLastDetailId, ishMetadataFilter, ishRequestedData, false).ToString(ishRequestedData);
                }
                else
                {
                    xmlEventListString = new IshEvents().ToString();
                }
                Schema.Validate(SchemaId.ISHEvents, "xmlEventList", xmlEventListString);
                return xmlEventListString;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("parentProgressIds", parentProgressIds);
                LogService.ErrorVariables("levelFilter", levelFilter);
                LogService.ErrorVariables("lastDetailId", lastDetailId);
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void RetrieveEventOverview(List<string> eventTypes, ProgressStatusFilter statusFilter, DateTime modifiedSince, UserFilter userFilter, string xmlRequestedMetadata, out string xmlEventList)
        {
            xmlEventList = RetrieveEventOverview(eventTypes, statusFilter, modifiedSince, userFilter, xmlRequestedMetadata);
        }

        /// <summary>
        /// Returns an overview of events of the given types, filtered by progress status, by user
        /// and, when given, by the last modification time.
        /// </summary>
        public string RetrieveEventOverview(List<string> eventTypes, ProgressStatusFilter statusFilter, DateTime modifiedSince, UserFilter userFilter, string xmlRequestedMetadata)
        {
            TimerToken timerToken = LogService.MethodEnter(new[] { "eventTypes", "statusFilter", "modifiedSince", "userFilter" }, new object[] { eventTypes, statusFilter, modifiedSince, userFilter });
            InitializeMethod();
            try
            {
                // The event type list becomes a UniqueStringList; unlike the progress-id methods
                // there is no empty-list shortcut, so the parsed list goes to the business layer
                // whatever its count.
                UniqueStringList dedupEventTypes = StringParser.ParseStringList("eventTypes", eventTypes, true, true);
                Schema.Validate(SchemaId.ISHEventRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshEventRequestedFields ishRequestedData = new IshEventRequestedFields(xmlRequestedMetadata);

                // DateTime.MinValue, which is also default(DateTime), means no time filter: for
                // example, passing default(DateTime) sends null, while any later value such as 2
                // January of year 1 is passed through unchanged.
                DateTime? nullableModifiedSince = null;
                if (modifiedSince > DateTime.MinValue)
                    nullableModifiedSince = modifiedSince;

                // Status and user filters are converted from API 2.5 enums to core enums with
                // ToCore before the call.
                string xmlEventListString = _eventMonitor.RetrieveEventOverview(dedupEventTypes, statusFilter.ToCore(), nullableModifiedSince, userFilter.ToCore(), ishRequestedData).ToString(ishRequestedData);
                Schema.Validate(SchemaId.ISHEvents, "xmlEventList", xmlEventListString);
                return xmlEventListString;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("eventTypes", eventTypes);
                LogService.ErrorVariables("statusFilter", statusFilter);
                LogService.ErrorVariables("modifiedSince", modifiedSince);
                LogService.ErrorVariables("userFilter", userFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)] 
        public void RetrieveEventOverviewByProgressIds(List<long> progressIds, ProgressStatusFilter statusFilter, DateTime modifiedSince, UserFilter userFilter, string xmlRequestedMetadata, out string xmlEventList)
        {
            xmlEventList = RetrieveEventOverviewByProgressIds(progressIds, statusFilter, modifiedSince, userFilter, xmlRequestedMetadata);
        }

        /// <summary>
        /// Same as RetrieveEventOverview, but selects the events by progress id instead of by event
        /// type.
        /// </summary>
        public string RetrieveEventOverviewByProgressIds(List<long> progressIds, ProgressStatusFilter statusFilter, DateTime modifiedSince, UserFilter userFilter, string xmlRequestedMetadata)
        {
            TimerToken timerToken = LogService.MethodEnter(new[] { "progressIds", "statusFilter", "modifiedSince", "userFilter" }, new object[] { progressIds, statusFilter, modifiedSince, userFilter });
            InitializeMethod();
            try
            {
                UniqueLongList dedupProgressIds = StringParser.ParseLongList("progressIds", progressIds, false);
                Schema.Validate(SchemaId.ISHEventRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshEventRequestedFields ishRequestedData = new IshEventRequestedFields(xmlRequestedMetadata);

                DateTime? nullableModifiedSince = null;
                if (modifiedSince > DateTime.MinValue)
                    nullableModifiedSince = modifiedSince;

                // Calls the same business method name as RetrieveEventOverview; the UniqueLongList
                // argument picks the overload by progress id rather than the one taking event
                // types.
                string xmlEventListString = _eventMonitor.RetrieveEventOverview(dedupProgressIds, statusFilter.ToCore(), nullableModifiedSince, userFilter.ToCore(), ishRequestedData).ToString(ishRequestedData);

                Schema.Validate(SchemaId.ISHEvents, "xmlEventList", xmlEventListString);
                return xmlEventListString;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("progressIds", progressIds);
                LogService.ErrorVariables("statusFilter", statusFilter);
                LogService.ErrorVariables("modifiedSince", modifiedSince);
                LogService.ErrorVariables("userFilter", userFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// The value-returning overload returns the progress id, so this wrapper stores it in
        /// progressId while eventId flows through the shared out parameter.
        /// </summary>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)] 
        public void StartEvent(string eventType, string description, long parentProgressId, int maximumProgress, out string eventId, out long progressId)
        {
            progressId = StartEvent(eventType, description, parentProgressId, maximumProgress, out eventId);
        }

        /// <summary>
        /// Starts an event and returns its progress id, with the new event id written to the out
        /// parameter.
        /// </summary>
        public long StartEvent(string eventType, string description, long parentProgressId, int maximumProgress, out string eventId)
        {
            TimerToken timerToken = LogService.MethodEnter(new[] { "eventType", "description", "parentProgressId", "maximumProgress" }, new object[] { eventType, description, parentProgressId, maximumProgress });
            InitializeMethod();
            try
            {
                // parentProgressId and maximumProgress are conformed with the same flags, while
                // eventType is passed on exactly as given.
                parentProgressId = NumericStandard.Conform("parentProgressId", parentProgressId, true, true);
                maximumProgress = NumericStandard.Conform("maximumProgress", maximumProgress, true, true);
                description = StringParser.ParseString("description", description, false, false);
                // The business method takes eventId by ref, so it must hold a value before the
                // call; it begins as an empty string and whatever the business layer writes
                // becomes the caller's out value.
                eventId = string.Empty;
                // The return value of the business StartEvent is the progress id handed to the
                // caller.
                return _eventMonitor.StartEvent(eventType, description, parentProgressId, maximumProgress, ref eventId);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("eventType", eventType);
                LogService.ErrorVariables("description", description);
                LogService.ErrorVariables("parentProgressId", parentProgressId);
                LogService.ErrorVariables("maximumProgress", maximumProgress);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Closes an event with a final status; currentProgress and maximumProgress are passed on
        /// as given, and only the progress id is conformed.
        /// </summary>
        public void EndEvent(long progressId, ProgressStatus status, int currentProgress, int maximumProgress)
        {
            TimerToken timerToken = LogService.MethodEnter(new[] { "progressId", "status", "currentProgress", "maximumProgress" }, new object[] { progressId, status, currentProgress, maximumProgress });
            InitializeMethod();
            try
            {
                long conformProgressId = NumericStandard.ConformCardId("progressId", progressId);
                // The status is converted to the core enum with ToCore; nothing is returned, so
                // success is shown only by the lack of an exception.
                _eventMonitor.EndEvent(conformProgressId, status.ToCore(), currentProgress, maximumProgress);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("progressId", progressId);
                LogService.ErrorVariables("status", status);
                LogService.ErrorVariables("currentProgress", currentProgress);
                LogService.ErrorVariables("maximumProgress", maximumProgress);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void AddEventDetail(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, System.IO.Stream data, out long detailId)
        {
            detailId = AddEventDetail(progressId, level, action, description, status, dataType, data);
        }

        /// <summary>
        /// Adds one detail record to an event and returns the id of the new detail.
        /// </summary>
        public long AddEventDetail(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, System.IO.Stream data)
        {
            // The data stream is not included in the entry log, and this method does not read it;
            // it is handed to the business layer as it is.
            TimerToken timerToken = LogService.MethodEnter(new[] { "progressId", "level", "action", "description", "status", "dataType" },
                                                    new object[] { progressId, level, action, description, status, dataType });
            InitializeMethod();
            try
            {
                long conformProgressId = NumericStandard.ConformCardId("progressId", progressId);
                action = StringParser.ParseString("action", action, false, false);
                description = StringParser.ParseString("description", description, false, false);

                // Level, status and data type are each converted with ToCore, and action and
                // description have just been replaced by their parsed values.
                return _eventMonitor.AddEventDetail(conformProgressId, level.ToCore(), action, description, status.ToCore(), dataType.ToCore(), data);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("progressId", progressId);
                LogService.ErrorVariables("level", level);
                LogService.ErrorVariables("action", action);
                LogService.ErrorVariables("description", description);
                LogService.ErrorVariables("status", status);
                LogService.ErrorVariables("dataType", dataType);
                // The stream object itself is handed to the error log, not its contents.
                LogService.ErrorVariables("data", data);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void AddEventDetailWithProgress(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, System.IO.Stream data, int currentProgress, int maximumProgress, out long detailId)
        {
            detailId = AddEventDetailWithProgress(progressId, level, action, description, status, dataType, data, currentProgress, maximumProgress);
        }

        /// <summary>
        /// Like AddEventDetail, but also reports progress values for the event; unlike
        /// AddEventDetail, it lists the data stream in the entry log.
        /// </summary>
        public long AddEventDetailWithProgress(long progressId, EventLevel level, string action, string description, DetailStatus status, EventDataType dataType, System.IO.Stream data, int currentProgress, int maximumProgress)
        {
            TimerToken timerToken = LogService.MethodEnter(new[] { "progressId", "level", "action", "description", "status", "dataType", "data", "currentProgress", "maximumProgress" },
                                                    new object[] { progressId, level, action, description, status, dataType, data, currentProgress, maximumProgress });
            InitializeMethod();
            try
            {
                long conformProgressId = NumericStandard.ConformCardId("progressId", progressId);
                // Both progress values are conformed here with the same flags that StartEvent uses
                // for maximumProgress, while EndEvent passes its values on as given.
                currentProgress = NumericStandard.Conform("currentProgress", currentProgress, true, true);
                maximumProgress = NumericStandard.Conform("maximumProgress", maximumProgress, true, true);
                action = StringParser.ParseString("action", action, false, false);
                description = StringParser.ParseString("description", description, false, false);

                return _eventMonitor.AddEventDetailWithProgress(conformProgressId, level.ToCore(), action, description, status.ToCore(), dataType.ToCore(), data, currentProgress, maximumProgress);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("progressId", progressId);
                LogService.ErrorVariables("level", level);
                LogService.ErrorVariables("action", action);
                LogService.ErrorVariables("description", description);
                LogService.ErrorVariables("status", status);
                LogService.ErrorVariables("dataType", dataType);
                LogService.ErrorVariables("data", data);                
                LogService.ErrorVariables("currentProgress", currentProgress);
                LogService.ErrorVariables("maximumProgress", maximumProgress);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Deletes events by progress id; the two flags are passed unchanged to the business layer,
        /// and only the id is conformed.
        /// </summary>
        public void DeleteByProgressId(long progressId, bool deleteFailedEvents, bool deleteBusyEvents)
        {
            TimerToken timerToken = LogService.MethodEnter(new[] { "progressId", "deleteFailedEvents", "deleteBusyEvents" },
                                                    new object[] { progressId, deleteFailedEvents, deleteBusyEvents });
            InitializeMethod();
            try
            {
                long conformProgressId = NumericStandard.ConformCardId("progressId", progressId);
                // The conformed id is used for the call, while the catch block logs the progressId
                // the caller passed.
                _eventMonitor.DeleteByProgressId(conformProgressId, deleteFailedEvents, deleteBusyEvents);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("progressId", progressId);
                LogService.ErrorVariables("deleteFailedEvents", deleteFailedEvents);
                LogService.ErrorVariables("deleteBusyEvents", deleteBusyEvents);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }

    }
}
