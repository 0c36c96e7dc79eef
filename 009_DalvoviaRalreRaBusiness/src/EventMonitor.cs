/*
 * Reads and writes event-monitor records kept at three levels: progress (one row per event),
 * detail (entries under a progress) and data (a binary payload under a detail). Read methods build
 * filter and requested-field lists and hand them to an EventMonitorSelector created for the level
 * the query needs. They load the rows into an EventList and turn it into IshEvents through
 * Generate, which merges data, detail and progress rows without repeating an id. Write methods
 * first re-read the progress row and change its status and counters in memory. They then lock,
 * update or insert rows through a TableDepositor inside a transaction scope. The overview query
 * derives a Busy event's overall status from its child events, so its filtering runs in several
 * passes over one shared EventList.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Transactions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.BorderControl.Validation;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation;
using Dalvovia.RalreRa.Business.Validation.Actions;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.EventObjects;
using Dalvovia.RalreRa.Components.Settings;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.EventMonitor.Selector;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.Depositor;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.RalreRa.Core.Table.FilterFieldValues;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;
using Enumerations = Dalvovia.RalreRa.Core.Enumerations;
using ISHEventMonitorLevel = Dalvovia.RalreRa.Configuration.ISHEventMonitorLevel;
using ProjectConfiguration = Dalvovia.RalreRa.Configuration.ProjectConfiguration;
using TableFieldValueFactory = Dalvovia.RalreRa.Business.Factories.CoreTableFieldValueFactory;

namespace Dalvovia.RalreRa.Business
{
    /// <summary>
    /// Business-layer entry point for event monitoring. Most public methods log entry and exit, and
    /// log any exception before rethrowing it. TryGetEventId instead swallows the exception and
    /// returns false. The void AddEventDetail overload rethrows only when throwError is set.
    /// </summary>
    public class EventMonitor: BusinessClass, IEventMonitor
    {
        /// <summary>
        /// Maximum progress used for events started without one: the short StartEvent overload
        /// passes it, and CreateEvent substitutes it when maximumProgress is null.
        /// </summary>
        private const int DefaultMaximumProgress = 100;
        /// <summary>
        /// Parent id written for root events. StartEvent only checks that a parent exists when the
        /// id is above zero, so -1 skips that check. AddEventDetailWithProgress also starts its
        /// detail id at this value, so -1 is returned when no detail row is written.
        /// </summary>
        private const long EmptyParentProgressId = -1;
        /// <summary>
        /// Marker meaning "leave this counter as stored". EndEvent and AddEventDetailWithProgress
        /// only copy a progress value of zero or above, so -1 keeps the value already on the row.
        /// </summary>
        private const int EmptyProgress = -1;

        protected TransactionScopeOption TransactionScopeOption { get; set; }
        #region Private members

        /// <summary>
        /// Authorize IshEvents through the action provider. Because Action are likely to be present in many IshEvents
        /// Validations are organized in a cached lazy expression
        /// </summary>
        private readonly Lazy<IActionProvider> ActionProvider = new Lazy<IActionProvider>(
            () => new Validation.Actions.ActionProvider(
                new ActionFilter(new ValidationContextFactory(),
                    new FeatureToggleHelper(
                        ConfigurationCard.Get(out var information)))));

        /// <summary>
        /// Scope option given to GetTransactionScope by StartEvent, EndEvent and
        /// AddEventDetailWithProgress. In System.Transactions, RequiresNew starts a new transaction
        /// instead of joining an ambient one. DeleteByProgressId passes Required instead.
        /// </summary>
        private readonly TransactionScopeOption _transactionScopeOption =
            TransactionScopeOption.RequiresNew;

        #endregion

        #region Constructor

        public EventMonitor()
        {
        }

        #endregion

        /// <summary>
        /// Looks up the numeric progress id for an event id string by filtering progress rows on
        /// EVENTID equal to the given value. If several rows match, the first row returned is used.
        /// When nothing matches, an InvalidObjectException is thrown.
        /// </summary>
        public long GetProgressId(string eventId)
        {
            try
            {
                LogService.MethodEnter();
                var filterFields = new IshEventFilterFields();
                var filterValues = new UniqueStringList();
                filterValues.Add(eventId);
                // The equality filter holds exactly one value, so only rows carrying this event id
                // match.
                var filterField = new IshEventFilterField(
                    "EVENTID",
                    ISHEventMonitorLevel.Progress, FilterFieldValueOperator.Equal, filterValues);
                filterFields.Add(filterField);
                var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(filterFields);
                // The standard progress field set is requested so that an EventProgress can be
                // built from the first row.
                var progressRequestedMetadata = GenerateProgressRequestedMetadata();
                var results = new EventMonitorSelector(ISHEventMonitorLevel.Progress).Retrieve(filterFieldValues,
                    progressRequestedMetadata);
                if (results.Count > 0)
                {
                    return new EventProgress(results[0]).ProgressId;
                }

                // Thrown inside the try, so the catch below logs it before it reaches the caller.
                throw new
                    InvalidObjectException("event", eventId,
                        "eventId",
                        eventId);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Reverse lookup from progress id to event id. It goes through RetrieveEventsByProgressIds
        /// with only EVENTID requested and no filter. Any failure is logged and turned into a false
        /// result, with eventId left null.
        /// </summary>
        public bool TryGetEventId(long progressId, out string eventId)
        {
            // Assigned before the try so the out parameter has a value on every path, including
            // the failing one.
            eventId = null;
            try
            {
                var ishEventRequestedFields = new IshEventRequestedFields();
                ishEventRequestedFields.Add(
                    new IshEventRequestedField("EVENTID",
                        ISHEventMonitorLevel.Progress));
                // RetrieveEventsByProgressIds only turns the level and lastDetailId arguments into
                // filters when its computed level is below progress. With a progress-level field
                // and an empty filter, Exception and 0 are therefore meant not to narrow the
                // lookup.
                var ishEvents = this.RetrieveEventsByProgressIds(new UniqueLongList(progressId), EventLevel.Exception,
                    0, new IshEventFilterFields(), ishEventRequestedFields);
                // Both lookups must succeed: the event must be present at progress level and must
                // carry an EVENTID value, otherwise the method falls through to false.
                if (ishEvents.TryGetIshEvent(progressId, ISHEventMonitorLevel.Progress, out var ishEvent) &&
                    ishEvent.IshFields.TryGetValue("EVENTID",
                        ISHEventMonitorLevel.Progress, out var ishEventField))
                {
                    eventId = ishEventField.Value;
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
            }

            return false;
        }

        /// <summary>
        /// Reads one chunk of a detail's binary payload. The data-level row for detailId is loaded
        /// and its data opened as a stream. The stream goes to GetNextChunk together with offSet
        /// and size by reference, so the values the caller gets back are what it passes on the next
        /// call.
        /// </summary>
        public void GetNextEventDetailDataChunk(long detailId, ref long offSet, ref int size, out byte[] outBytes)
        {
            try
            {
                LogService.MethodEnter();
                // Null filter and null requested fields: the detail id alone picks the row.
                var filterResultSet = new EventMonitorSelector(ISHEventMonitorLevel.Data).Get(detailId, null, null);

                EventList eventList;
                if (filterResultSet.Count > 0)
                {
                    eventList = new EventList();
                    eventList.Add(filterResultSet);
                }
                else
                {
                    throw new
                        InvalidObjectException("event", IshConverter.ToString(detailId),
                            "detailId",
                            IshConverter.ToString(detailId));
                }

                // The stream is disposed once the chunk has been read. The cast uses 'as', so a
                // stream that is not an IDatabaseStream reaches GetNextChunk as null.
                using (var stream = eventList.DataList[detailId].Data.CreateStream())
                {
                    GetNextChunk(stream as IDatabaseStream, ref offSet, ref size, out outBytes);
                }
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Returns a detail's payload together with its size and data type. Unlike
        /// GetNextEventDetailDataChunk, it requests EVENTDATASIZE and EVENTDATATYPE at detail level
        /// so the detail entry carries them. Both the data entry and the detail entry are then read
        /// from the same EventList.
        /// </summary>
        public IshEventDataObject GetEventDataObject(long detailId)
        {
            try
            {
                LogService.MethodEnter();
                var ishEventRequestedFields = new IshEventRequestedFields();
                ishEventRequestedFields.Add(
                    new IshEventRequestedField("EVENTDATASIZE",
                        ISHEventMonitorLevel.Detail));
                ishEventRequestedFields.Add(
                    new IshEventRequestedField("EVENTDATATYPE",
                        ISHEventMonitorLevel.Detail));
                var filterResultSet = new EventMonitorSelector(ISHEventMonitorLevel.Data).Get(detailId, null,
                    CoreTableFieldValueFactory.GenerateFieldValues(ishEventRequestedFields));
                // No row for the id means the detail is unknown, reported the same way as in the
                // other detail-id methods.
                if (filterResultSet.Count == 0)
                {
                    throw new
                        InvalidObjectException("event", IshConverter.ToString(detailId),
                            "detailId",
                            IshConverter.ToString(detailId));
                }

                var eventList = new EventList();
                eventList.Add(filterResultSet);

                // One result set fills both DetailList and DataList, so both lookups use detailId
                // as the key.
                var detail = eventList.DetailList[detailId].Detail;
                return new IshEventDataObject(eventList.DataList[detailId].Data, detail.Size, detail.DataType);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }


        /// <summary>
        /// Get event details.
        /// </summary>
        public IshEvents GetEventDetail(long detailId, IshEventRequestedFields requestedMetadata, bool includeData,
            bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter();
                // Asking for the payload moves the query down to the data level. Otherwise the
                // detail level is enough.
                var requestedLevel = includeData ? ISHEventMonitorLevel.Data : ISHEventMonitorLevel.Detail;
                var requestedMetadataFieldValues = TableFieldValueFactory.GenerateFieldValues(requestedMetadata);
                // When actions are wanted, AddValidationFields makes sure EVENTDATASIZE is among
                // the requested detail columns before ActionProvider inspects the rows in
                // Generate.
                if (includeActions)
                {
                    AddValidationFields(requestedMetadataFieldValues, requestedLevel);
                }

                // Only the detail id selects the row. The requested columns decide what the
                // returned event carries.
                var filterResultSet = new EventMonitorSelector(requestedLevel)
                    .Get(detailId, null, requestedMetadataFieldValues);
                EventList eventList;
                if (filterResultSet.Count > 0)
                {
                    eventList = new EventList();
                    eventList.Add(filterResultSet);
                }
                else
                {
                    throw new
                        InvalidObjectException("event", IshConverter.ToString(detailId),
                            "detailId",
                            IshConverter.ToString(detailId));
                }

                // Generate converts the rows and attaches actions per detail when includeActions
                // is set.
                return Generate(eventList, includeActions);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Fetches events for the given progress ids at the level the requested fields and filter
        /// need. Data-level fields are refused in both lists; payloads are read through the
        /// detail-id methods instead. When the computed level is below progress, levelFilter and
        /// lastDetailId become extra detail filters. The rows then go through Generate.
        /// </summary>
        public IshEvents RetrieveEventsByProgressIds(UniqueLongList progressIds, EventLevel levelFilter,
            long lastDetailId, IshEventFilterFields metadataFilter, IshEventRequestedFields requestedMetadata,
            bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter();
                if (requestedMetadata.HasLevel(ISHEventMonitorLevel.Data))
                {
                    throw new
                        SystemFailureException(
                            "Only 'progress' and 'detail' level fields are allowed in the requested metadata.");
                }

                if (metadataFilter.HasLevel(ISHEventMonitorLevel.Data))
                {
                    throw new
                        SystemFailureException(
                            "Only 'progress' and 'detail' level fields are allowed in the metadata filter.");
                }

                // Derived from both the requested fields and the filter. The two filters below
                // name detail columns, so they are added only when this is not the progress level.
                var calculatedLevel = RequestedLevelFactory.Calculate(requestedMetadata, metadataFilter);
                if (calculatedLevel != ISHEventMonitorLevel.Progress)
                {
                    // Debug means no limit. For any other level, details pass when their
                    // EVENTLEVEL number is at most the given level's number. For example, if the
                    // level's number is 3, rows at 1, 2 and 3 pass and 4 is dropped.
                    if (levelFilter != EventLevel.Debug)
                    {
                        // The level is stored as its number, hence the cast to long before
                        // formatting.
                        var levelFilterValueSet = new UniqueStringList(IshConverter.ToString((long) levelFilter));
                        var levelFilterField =
                            new IshEventFilterField(
                                "EVENTLEVEL", ISHEventMonitorLevel.Detail,
                                FilterFieldValueOperator.LessThanOrEqual, levelFilterValueSet);
                        // The caller's metadataFilter object is changed in place. Passing the same
                        // object to a later call carries these extra filters along.
                        metadataFilter.Add(levelFilterField);
                    }

                    // Paging: a positive lastDetailId keeps details whose DETAILID is at or above
                    // it, so the detail with that id is returned again. Zero or below reads from
                    // the start.
                    if (lastDetailId > 0)
                    {
                        var detailFilterValueSet = new UniqueStringList(IshConverter.ToString(lastDetailId));
                        var detailFilterField = new IshEventFilterField(
                            "DETAILID", ISHEventMonitorLevel.Detail,
                            FilterFieldValueOperator.GreaterThanOrEqual, detailFilterValueSet);
                        metadataFilter.Add(detailFilterField);
                    }
                }

                // Both lists are converted only after the extra filters are in place, so the
                // generated values include them.
                var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(metadataFilter);
                var requestedMetadataFieldValues = TableFieldValueFactory.GenerateFieldValues(requestedMetadata);
                if (includeActions)
                {
                    AddValidationFields(requestedMetadataFieldValues, calculatedLevel);
                }

                // The selector picks rows by progress id and applies the converted filter. It
                // returns only the requested columns at the computed level.
                var resultSet = new EventMonitorSelector(calculatedLevel).RetrieveByProgressIds(progressIds,
                    filterFieldValues,
                    requestedMetadataFieldValues);
                var eventList = new EventList();
                eventList.Add(resultSet);

                return Generate(eventList, includeActions);
            }
            catch (DalvoviaException ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Same flow as RetrieveEventsByProgressIds, including the refusal of data-level fields and
        /// the extra detail filters. The rows are selected through RetrieveByParentProgressIds with
        /// the given ids instead.
        /// </summary>
        public IshEvents RetrieveEventsByParentProgressIds(UniqueLongList parentProgressIds, EventLevel levelFilter,
            long lastDetailId, IshEventFilterFields metadataFilter, IshEventRequestedFields requestedMetadata,
            bool includeActions = false)
        {
            try
            {
                LogService.MethodEnter();
                if (requestedMetadata.HasLevel(ISHEventMonitorLevel.Data))
                {
                    throw new
                        SystemFailureException(
                            "Only 'progress' and 'detail' level fields are allowed in the requested metadata.");
                }

                if (metadataFilter.HasLevel(ISHEventMonitorLevel.Data))
                {
                    throw new
                        SystemFailureException(
                            "Only 'progress' and 'detail' level fields are allowed in the metadata filter.");
                }

                var calculatedLevel = RequestedLevelFactory.Calculate(requestedMetadata, metadataFilter);
                if (calculatedLevel != ISHEventMonitorLevel.Progress)
                {
                    if (levelFilter != EventLevel.Debug)
                    {
                        // As in RetrieveEventsByProgressIds, these filters are added to the
                        // caller's metadataFilter object itself.
                        metadataFilter.Add(new IshEventFilterField(
                            "EVENTLEVEL", ISHEventMonitorLevel.Detail,
                            FilterFieldValueOperator.LessThanOrEqual,
                            new UniqueStringList(IshConverter.ToString((long) levelFilter))));
                    }

                    if (lastDetailId > 0)
                    {
                        metadataFilter.Add(new IshEventFilterField(
                            "DETAILID", ISHEventMonitorLevel.Detail,
                            FilterFieldValueOperator.GreaterThanOrEqual,
                            new UniqueStringList(IshConverter.ToString(lastDetailId))));
                    }
                }

                var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(metadataFilter);
                var requestedMetadataFieldValues = TableFieldValueFactory.GenerateFieldValues(requestedMetadata);
                if (includeActions)
                {
                    AddValidationFields(requestedMetadataFieldValues, calculatedLevel);
                }

                // The filter values and requested columns are built exactly as in the progress-id
                // variant. Only the selection by parent ids differs.
                var resultSet = new EventMonitorSelector(calculatedLevel).RetrieveByParentProgressIds(
                    parentProgressIds, filterFieldValues, requestedMetadataFieldValues);
                var eventList = new EventList();
                eventList.Add(resultSet);

                return Generate(eventList, includeActions);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <inheritdoc cref="IEventMonitor.RetrieveEventOverview(Dalvovia.Utilities.Common.UniqueLongList,Dalvovia.Utilities.Common.UniqueStringList,Dalvovia.RalreRa.Core.ProgressStatusFilter,System.Nullable{System.DateTime},Dalvovia.RalreRa.Core.UserFilter,Dalvovia.RalreRa.BorderControl.IshEventRequestedFields)"/>
        public IshEvents RetrieveEventOverview(UniqueStringList eventTypes, ProgressStatusFilter statusFilter,
            DateTime? modifiedSince, UserFilter userFilter, IshEventRequestedFields requestedMetadata)
        {
            // Type-based overview: progress ids are passed as null, so the private overload
            // selects by event type or, with no types, by root events.
            return RetrieveEventOverview(null, eventTypes, statusFilter, modifiedSince, userFilter,
                requestedMetadata);
        }

        /// <inheritdoc cref="IEventMonitor.RetrieveEventOverview(Dalvovia.Utilities.Common.UniqueLongList,Dalvovia.Utilities.Common.UniqueStringList,Dalvovia.RalreRa.Core.ProgressStatusFilter,System.Nullable{System.DateTime},Dalvovia.RalreRa.Core.UserFilter,Dalvovia.RalreRa.BorderControl.IshEventRequestedFields)"/>
        public IshEvents RetrieveEventOverview(UniqueLongList progressIds, ProgressStatusFilter statusFilter,
            DateTime? modifiedSince, UserFilter userFilter, IshEventRequestedFields requestedMetadata)
        {
            // Id-based overview: event types are passed as null. The private overload refuses a
            // call with both set.
            return RetrieveEventOverview(progressIds, null, statusFilter, modifiedSince, userFilter,
                requestedMetadata);
        }

        /// <summary>
        /// Builds the result in three passes so each event appears once, in its most detailed form.
        /// Data rows come first. Detail rows follow when their detail id has not been seen, and
        /// progress rows last when their progress id has not been seen. Example: progress 7 with
        /// detail 20 (with data) and detail 21 gives events for 20 from the data row and 21 from
        /// the detail row. Progress 7 itself is skipped because both events already carry
        /// ProgressId 7.
        /// </summary>
        private IshEvents Generate(EventList eventList, bool includeActions)
        {
            var timerToken = LogService.TimerBegin();
            // idsProcessed collects progress ids and detailIdsProcessed collects detail ids. The
            // later loops check them to skip rows already covered.
            var ishEvents = new IshEvents();
            var idsProcessed = new UniqueLongList();
            var detailIdsProcessed = new UniqueLongList();
            foreach (var entry in eventList.DataList.Values)
            {
                var ishEvent = new IshEvent(entry);
                // Actions for a data row are computed from the matching detail entry, so
                // DetailList must hold an entry with the same detail id.
                ishEvent.AvailableActions = includeActions
                    ? ActionProvider.Value.GetActions(eventList.DetailList[ishEvent.DetailId], false)
                    : new List<IshAction>();
                ishEvents.Add(ishEvent);
                idsProcessed.Add(ishEvent.ProgressId);
                detailIdsProcessed.Add(ishEvent.DetailId);
            }

            foreach (var entry in eventList.DetailList.Values)
            {
                // only add the non-data detail info when the IshEvent has not yet been added. This is because
                // theoretically the events can be in the same result set and to avoid confusion we want to map
                // the details to the closed overall event.
                if (detailIdsProcessed.Contains(entry.Detail.DetailId)) continue;

                var ishEvent = new IshEvent(entry)
                {
                    AvailableActions = includeActions
                        ? ActionProvider.Value.GetActions(entry, false)
                        : new List<IshAction>()
                };
                ishEvents.Add(ishEvent);
                idsProcessed.Add(ishEvent.ProgressId);
                detailIdsProcessed.Add(ishEvent.DetailId);
            }

            // A progress becomes an event of its own only when no data or detail row for it was
            // added, which is the case for progress-level results such as the overview.
            foreach (var entry in eventList.ProgressList.Values)
            {
                if (idsProcessed.Contains(entry.ProgressId)) continue;

                var ishEvent = new IshEvent(entry)
                {
                    AvailableActions = includeActions
                        ? ActionProvider.Value.GetActions(entry, false)
                        : new List<IshAction>()
                };
                ishEvents.Add(ishEvent);
                idsProcessed.Add(ishEvent.ProgressId);
            }

            // Closes the timer opened at the start, so the logged duration covers all three
            // passes.
            LogService.TimerEnd(timerToken);
            return ishEvents;
        }

        /// <summary>
        /// Progress-level overview with an overall status. First, rows whose stored status matches
        /// the filter are read. Next, rows stored as Busy are re-read and kept if the status
        /// derived from their children matches. Finally, when modifiedSince is set, Busy parents of
        /// recently changed children are added the same way. All passes share one EventList keyed
        /// by progress id, and Generate runs without actions.
        /// </summary>
        private IshEvents RetrieveEventOverview(UniqueLongList progressIds, UniqueStringList eventTypes,
            ProgressStatusFilter statusFilter, DateTime? modifiedSince, UserFilter userFilter,
            IshEventRequestedFields requestedMetadata)
        {
            try
            {
                LogService.MethodEnter();
                // At most one of the two selectors may be given. With both null, every event is
                // considered, limited to root events below.
                if (progressIds != null && eventTypes != null)
                {
                    throw new InvalidOperationException(
                        "Either progressIds OR eventTypes can be passed, not both."
                    );
                }

                // Overview rows are progress rows only. A detail or data field would need a lower
                // selector level, which this method never uses.
                if (requestedMetadata.HasLevel(ISHEventMonitorLevel.Detail) ||
                    requestedMetadata.HasLevel(ISHEventMonitorLevel.Data))
                {
                    throw new XMLParseErrorException("requestedMetadata",
                        "Only 'progress' level fields are allowed in the requested metadata.");
                }

                var calculatedLevel = ISHEventMonitorLevel.Progress;

                var modifyRequestMetadataFieldValues = TableFieldValueFactory.GenerateFieldValues(requestedMetadata);
                var resultSet = new EventList();
                // One progress-level selector serves every query here and is passed on to
                // CalculateOverallStatus for the child lookups.
                var selector = new EventMonitorSelector(calculatedLevel);
                var fltInfo = new IshEventFilterFields();

                // STATUS is required to calculate the overall status
                if (!requestedMetadata.Contains("STATUS", ISHEventMonitorLevel.Progress))
                {
                    // The STATUS column is added to the converted field values only and
                    // requestedMetadata is left as given. The Contains checks below therefore
                    // still reflect what the caller asked for.
                    var tableField = Dalvovia.RalreRa.Core.Factories.TableFieldValueFactory.GenerateTableFieldValue(new IshEventField(
                        "STATUS",
                        ISHEventMonitorLevel.Progress).ColumnDefinition);
                    modifyRequestMetadataFieldValues.Add(tableField,
                        ISHEventMonitorLevel.Progress.ToString()); // required for correct logic calculation
                }

                // These two flags tell CalculateOverallStatus whether to sum counters from the
                // children of Busy parents.
                var includeCurrentProgress = requestedMetadata.Contains("CURRENTPROGRESS",
                    ISHEventMonitorLevel.Progress);
                var includeMaximumProgress = requestedMetadata.Contains("MAXIMUMPROGRESS",
                    ISHEventMonitorLevel.Progress);
                // Builds the STATUS filter for the first query from the flag bits. With All, no
                // status filter is added and the first query returns every status.
                if (statusFilter != ProgressStatusFilter.All)
                {
                    var nestedStatuses = new UniqueStringList();
                    if ((statusFilter & ProgressStatusFilter.Busy) == ProgressStatusFilter.Busy)
                        nestedStatuses.Add(Enumerations.ConvertProgressStatusToString(ProgressStatus.Busy));
                    if ((statusFilter & ProgressStatusFilter.Failed) == ProgressStatusFilter.Failed)
                        nestedStatuses.Add(Enumerations.ConvertProgressStatusToString(ProgressStatus.Failed));
                    if ((statusFilter & ProgressStatusFilter.Success) == ProgressStatusFilter.Success)
                        nestedStatuses.Add(Enumerations.ConvertProgressStatusToString(ProgressStatus.Success));
                    // The Failed flag also admits Error rows, so a Failed-only filter yields two
                    // values and uses In. Example: Busy|Failed gives Busy, Failed and Error.
                    if ((statusFilter & ProgressStatusFilter.Failed) == ProgressStatusFilter.Failed)
                        nestedStatuses.Add(Enumerations.ConvertProgressStatusToString(ProgressStatus.Error));

                    // A single status uses Equal and several statuses use In.
                    var statusFilterField = nestedStatuses.Count == 1
                        ? new IshEventFilterField("STATUS", ISHEventMonitorLevel.Progress,
                            FilterFieldValueOperator.Equal, nestedStatuses)
                        : new IshEventFilterField("STATUS", ISHEventMonitorLevel.Progress,
                            FilterFieldValueOperator.In, nestedStatuses);
                    fltInfo.Add(statusFilterField);
                }

                // Every query of the overview gets the same type, date and user limits through
                // AppendFilters.
                AppendFilters(fltInfo, eventTypes, modifiedSince, userFilter);

                // Retrieve the events with the requested statuses
                EventMonitorFilterResultSet filterResultSet;
                if (progressIds != null)
                {
                    var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(fltInfo);
                    filterResultSet = selector.RetrieveByProgressIds(progressIds, filterFieldValues,
                        modifyRequestMetadataFieldValues);
                }
                else
                {
                    // Only retrieve root events when no event types were given
                    if (eventTypes == null || eventTypes.Count == 0)
                    {
                        // The Empty operator needs no values, hence the empty list.
                        fltInfo.Add(new IshEventFilterField("PARENTPROGRESSID",
                            ISHEventMonitorLevel.Progress,
                            FilterFieldValueOperator.Empty, new UniqueStringList()));
                    }

                    var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(fltInfo);
                    filterResultSet = selector.Retrieve(filterFieldValues, modifyRequestMetadataFieldValues);
                }

                // In this first result, only rows stored as Busy have their status recomputed from
                // their children. Other statuses are final and kept as stored.
                resultSet.Add(filterResultSet);
                foreach (var eventProgress in resultSet.ProgressList.Values)
                {
                    CalculateOverallStatus(eventProgress, selector, includeCurrentProgress, includeMaximumProgress);
                }

                // Retrieve in-progress events and keep those whose overall status matches the filter
                if (statusFilter !=
                    ProgressStatusFilter.All) // if statusFilter = All, then we don't have to search for remaining statuses
                {
                    // A stored Busy status can resolve to Failed, Error or Success through the
                    // children. Busy rows are therefore fetched again under the same limits and
                    // judged by their computed status.
                    var otherfltInfo = new IshEventFilterFields();
                    var nestedOtherStatuses = new UniqueStringList
                    {
                        Enumerations.ConvertProgressStatusToString(ProgressStatus.Busy)
                    };
                    var otherStatusFilterField = new IshEventFilterField("STATUS",
                        ISHEventMonitorLevel.Progress,
                        FilterFieldValueOperator.In, nestedOtherStatuses);
                    otherfltInfo.Add(otherStatusFilterField);
                    AppendFilters(otherfltInfo, eventTypes, modifiedSince, userFilter);
                    // Applies the same root-only rule as the first query, so both passes cover the
                    // same set of events.
                    if (progressIds == null && (eventTypes == null || eventTypes.Count == 0))
                    {
                        otherfltInfo.Add(new IshEventFilterField("PARENTPROGRESSID",
                            ISHEventMonitorLevel.Progress,
                            FilterFieldValueOperator.Empty, new UniqueStringList()));
                    }
                    var otherFilterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(otherfltInfo);
                    var otherResultSet = progressIds != null
                        ? selector.RetrieveByProgressIds(progressIds, otherFilterFieldValues,
                            modifyRequestMetadataFieldValues)
                        : selector.Retrieve(otherFilterFieldValues, modifyRequestMetadataFieldValues);
                    // MergeOverviewResults skips ids already in the list from the first query, so
                    // no event is added twice.
                    MergeOverviewResults(otherResultSet, selector, statusFilter, resultSet, includeCurrentProgress,
                        includeMaximumProgress);
                }

                // Include in-progress parents of modified children
                if (modifiedSince != null)
                {
                    // A parent's own modification date can be older than modifiedSince while a
                    // child has changed. Parents are therefore found through their recently
                    // changed children.
                    UniqueLongList parentIdList = new UniqueLongList();
                    var parentIdfltInfo = new IshEventFilterFields();
                    // Formatted with the user's input date format as local time, the same way as
                    // in AppendFilters.
                    var stringList = new UniqueStringList
                    {
                        IshConverter.ToString(modifiedSince.Value, Authorization.Current.InputDateTimeFormat,
                            DateTimeKind.Local)
                    };
                    var modifiedSinceFilterField = new IshEventFilterField("MODIFICATIONDATE",
                        ISHEventMonitorLevel.Progress,
                        FilterFieldValueOperator.GreaterThanOrEqual, stringList);
                    parentIdfltInfo.Add(modifiedSinceFilterField);
                    UniqueStringList uniqueStringList = new UniqueStringList();
                    // With progress ids, only children of those ids are examined. Without them,
                    // any child event changed since the date counts.
                    if (progressIds != null)
                    {
                        parentIdfltInfo.Add(
                            new IshEventFilterField("PARENTPROGRESSID",
                                ISHEventMonitorLevel.Progress,
                                FilterFieldValueOperator.In,
                                new UniqueStringList(progressIds
                                    .ToStringList())));
                    }
                    else
                    {
                        parentIdfltInfo.Add(new IshEventFilterField("PARENTPROGRESSID",
                            ISHEventMonitorLevel.Progress,
                            FilterFieldValueOperator.NotEmpty, uniqueStringList));
                    }

                    var idFilterValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(parentIdfltInfo);
                    var parentIdRequestedMetadataFieldValues = new IshEventRequestedFields();
                    parentIdRequestedMetadataFieldValues.Add(
                        new IshEventRequestedField("PARENTPROGRESSID",
                            ISHEventMonitorLevel.Progress));
                    // Only PARENTPROGRESSID is requested, which is all that is needed to collect
                    // the parent ids.
                    var parentIdResultSet = selector.Retrieve(idFilterValues,
                        CoreTableFieldValueFactory.GenerateFieldValues(parentIdRequestedMetadataFieldValues));
                    foreach (var entry in parentIdResultSet)
                    {
                        var eventProgress = new EventProgress(entry);
                        long? parentProgressId = eventProgress.ParentProgressId;
                        // Parents already present in the result are skipped, so only missing
                        // parents are fetched.
                        if (parentProgressId != null && !resultSet.ProgressList.ContainsKey((long) parentProgressId))
                        {
                            parentIdList.Add((long) parentProgressId);
                        }
                    }

                    if (parentIdList.Count > 0)
                    {
                        var parentfltInfo = new IshEventFilterFields();
                        var nestedParentStatuses = new UniqueStringList
                        {
                            Enumerations.ConvertProgressStatusToString(ProgressStatus.Busy)
                        };
                        var parentStatusFilterField = new IshEventFilterField("STATUS",
                            ISHEventMonitorLevel.Progress,
                            FilterFieldValueOperator.In, nestedParentStatuses);
                        parentfltInfo.Add(parentStatusFilterField);
                        // modifiedSince is passed as null because the parent itself need not have
                        // changed recently. The type and user limits still apply.
                        AppendFilters(parentfltInfo, eventTypes, null, userFilter);
                        var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(parentfltInfo);
                        // Only parents still stored as Busy are fetched. MergeOverviewResults
                        // keeps them only if their computed status matches the filter.
                        var parentResultSet =
                            selector.RetrieveByProgressIds(parentIdList, filterFieldValues,
                                modifyRequestMetadataFieldValues);
                        MergeOverviewResults(parentResultSet, selector, statusFilter, resultSet, includeCurrentProgress,
                            includeMaximumProgress);
                    }
                }

                // Overview results carry no actions.
                return Generate(resultSet, false);
            }
            catch (DalvoviaException ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        #region Create

        /// <summary>
        /// Start an progress event .
        /// </summary>
        public long StartEvent(string eventType, string description, long parentProgressId, int maximumProgress,
            ref string eventId)
        {
            // Creates a progress row. A positive parent id must refer to an existing progress. An
            // empty eventId is filled in by EventIdGenerator from the type. The row is inserted in
            // its own transaction, and the stored progress id and event id are handed back.
            var mToken = LogService.MethodEnter(true);
            // The value Set returns is given to Reset in finally, so the pairing holds on every
            // path, including a failed insert.
            var currentTimeStampValue = BlockTimeStampHelper.Set();
            try
            {
                // Zero or negative ids, including -1, mean "no parent" and skip the existence
                // check.
                if (parentProgressId > 0)
                {
                    var selector = new EventMonitorSelector(ISHEventMonitorLevel.Progress);
                    var progressIds = new UniqueLongList(parentProgressId);
                    // Empty filter and empty field lists: only whether the id exists matters.
                    var resultSet = selector.RetrieveByProgressIds(progressIds, new FilterTableFieldValues(),
                        new TableFieldValues());
                    if (resultSet.Count == 0)
                    {
                        throw new
                            InvalidObjectException("event", "",
                                "parentProgressId", parentProgressId.ToString(CultureInfo.InvariantCulture));
                    }
                }

                // A caller-supplied id is kept. Null or empty gets a generated one.
                if (string.IsNullOrEmpty(eventId))
                {
                    eventId = EventIdGenerator.Generate(eventType);
                }

                var eventProgress =
                    new EventProgress(eventType, parentProgressId, eventId)
                    {
                        Description = description,
                        MaximumProgress = maximumProgress
                    };

                long progressId;
                using (var scope = this.GetTransactionScope(_transactionScopeOption))
                {
                    var depositor = new TableDepositor();
                    depositor.Insert(eventProgress);
                    scope.Complete();
                    // Both values are read back from the entity after Insert, so the caller's
                    // eventId reflects the row as stored.
                    progressId = eventProgress.ProgressId;
                    eventId = eventProgress.EventId;
                }

                LogService.Debug("ProgressId '" + progressId + "' EventId " + eventId);
                return progressId;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(currentTimeStampValue);
                LogService.MethodExit(mToken);
            }
        }

        /// <summary>
        /// Start a new progress event.
        /// </summary>
        public long StartEvent(string eventType, string description, ref string eventId)
        {
            // Starts a root event with the default maximum of 100.
            return StartEvent(eventType, description, EmptyParentProgressId, DefaultMaximumProgress, ref eventId);
        }

        /// <summary>
        /// Ends a progress event.
        /// </summary>
        public void EndEvent(long progressId, ProgressStatus status, int? currentProgress, int? maximumProgress)
        {
            // Null counters become -1, which the int overload treats as "keep the stored value".
            if (!currentProgress.HasValue)
            {
                currentProgress = EmptyProgress;
            }

            if (!maximumProgress.HasValue)
            {
                maximumProgress = EmptyProgress;
            }

            this.EndEvent(progressId, status, (int) currentProgress, (int) maximumProgress);
        }

        /// <summary>
        /// close a progress event
        /// </summary>
        public void EndEvent(long progressId, ProgressStatus status, int currentProgress, int maximumProgress)
        {
            // Closes an event. It loads the progress row and applies counters given as zero or
            // above, raising the maximum if current exceeds it. It then sets the final status and
            // modification time, and locks and updates the row in its own transaction.
            var mToken = LogService.MethodEnter(true);
            var currentTimeStampValue = BlockTimeStampHelper.Set();
            try
            {
                // Busy is refused as a final status, before any database access.
                if (status == ProgressStatus.Busy)
                {
                    throw new
                        InvalidParameterException("status", "Busy",
                            "'Busy' is an invalid final status.");
                }


                var selector = new EventMonitorSelector(ISHEventMonitorLevel.Progress);
                var progressIds = new UniqueLongList(progressId);
                var metadataRequestFields = GenerateProgressRequestedMetadata();
                var resultSet = selector.RetrieveByProgressIds(progressIds, null, metadataRequestFields);

                EventProgress eventProgress;
                if (resultSet.Count > 0)
                {
                    eventProgress = new EventProgress(resultSet[0]);
                }
                else
                {
                    throw new
                        InvalidObjectException("event", IshConverter.ToString(progressId),
                            "progressId",
                            IshConverter.ToString(progressId));
                }

                // Negative values leave the stored counters unchanged.
                if (maximumProgress >= 0)
                {
                    eventProgress.MaximumProgress = maximumProgress;
                }

                if (currentProgress >= 0)
                {
                    eventProgress.CurrentProgress = currentProgress;
                }

                // Example: stored maximum 100, currentProgress 120 given, maximumProgress -1. The
                // maximum is raised to 120 so the current value never exceeds it.
                if (eventProgress.CurrentProgress > eventProgress.MaximumProgress)
                {
                    LogService.Info("Adjusting the maximumProgress[" + maximumProgress +
                                    "] to the greater currentProgress[" + currentProgress + "]");
                    eventProgress.MaximumProgress = eventProgress.CurrentProgress;
                }

                if (status == ProgressStatus.Busy &&
                    selector.RetrieveChildren(progressId, null).Count == 0)
                {
                    status = CalculateFinalStatus(progressId);
                }

                eventProgress.Status = status;
                // The timestamp follows the row's own DATETIMEKIND, UTC or local. That field is
                // loaded by GenerateProgressRequestedMetadata for this check.
                eventProgress.ModificationDate =
                    eventProgress.DateTimeKind == DateTimeKind.Utc
                        ? BlockTimeStampHelper.GetUTC()
                        : BlockTimeStampHelper.Get();
                using (var scope = GetTransactionScope(_transactionScopeOption))
                {
                    var depositor = new TableDepositor();
                    // The row is locked before the update inside the same scope.
                    depositor.Lock(eventProgress);
                    depositor.Update(eventProgress);
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(currentTimeStampValue);
                LogService.MethodExit(mToken);
            }
        }


        /// <summary>
        /// Add an detail to the progress event.
        /// </summary>
        public void AddEventDetail(long progressId,
            EventLevel level,
            string action,
            string description,
            DetailStatus status,
            EventDataType dataType,
            Stream data,
            bool throwError
        )
        {
            // Variant without progress counters. Failures are logged together with the call
            // arguments and rethrown only when throwError is set. Otherwise the caller continues
            // as if the call had succeeded.
            try
            {
                this.AddEventDetailWithProgress(progressId,
                    level, action, description, status, dataType, data, EmptyProgress,
                    EmptyProgress);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables(
                    new[] {"progressId", "level", "action", "description", "status", "dataType"},
                    new object[] { progressId, level, action, description, status, dataType });
                if (throwError)
                {
                    throw;
                }
            }
        }

        public long AddEventDetail(long progressId, EventLevel level, string action, string description,
            DetailStatus status, EventDataType dataType = EventDataType.None, Stream data = null)
        {
            // Returns the new detail id, or -1 when the detail was not written because of its
            // level.
            return this.AddEventDetailWithProgress(progressId, level
                , action, description, status, dataType, data,
                EmptyProgress, EmptyProgress);
        }

        public long AddEventDetail(long progressId, EventLevel level, string action, string description,
            DetailStatus status, EventDataType dataType, Stream data, int? currentProgress,
            int? maximumProgress)
        {
            // Null counters become -1, meaning "keep the stored value".
            return this.AddEventDetailWithProgress(progressId, level,
                action, description, status, dataType, data, currentProgress.GetValueOrDefault(EmptyProgress),
                maximumProgress.GetValueOrDefault(EmptyProgress));
        }

        public long AddEventDetailWithProgress(long progressId,
            EventLevel level,
            string action,
            string description,
            DetailStatus status,
            EventDataType dataType,
            Stream data,
            int currentProgress,
            int maximumProgress)
        {
            // Stays -1 when the detail is dropped but the progress still has to be updated.
            long detailId = EmptyParentProgressId;
            var mToken = LogService.MethodEnter(true);
            // Adds a detail row, with an optional payload, to a progress and updates the progress
            // where needed. Counters and status are changed in memory, and progressChanged records
            // whether the progress row must be written. A detail above the configured level is
            // dropped, and if nothing else changed the method returns -1 without writing.
            // Otherwise the progress update, detail insert and data insert share one transaction
            // scope.
            var currentTimeStampValue = BlockTimeStampHelper.Set();
            try
            {
                LogService.MethodEnter();
                var selector = new EventMonitorSelector(ISHEventMonitorLevel.Progress);
                var progressIds = new UniqueLongList(progressId);
                var metadataRequestFields = GenerateProgressRequestedMetadata();
                var resultSet = selector.RetrieveByProgressIds(progressIds, null, metadataRequestFields);

                EventProgress eventProgress;
                if (resultSet.Count > 0)
                {
                    eventProgress = new EventProgress(resultSet[0]);
                }
                else
                {
                    throw new
                        InvalidObjectException("event", IshConverter.ToString(progressId),
                            "progressId",
                            IshConverter.ToString(progressId));
                }

                var progressChanged = false;
                // Only a non-negative value that differs from the stored one counts as a change.
                if (maximumProgress >= 0 && maximumProgress != eventProgress.MaximumProgress)
                {
                    eventProgress.MaximumProgress = maximumProgress;
                    progressChanged = true;
                }

                if (currentProgress >= 0 && currentProgress != eventProgress.CurrentProgress)
                {
                    eventProgress.CurrentProgress = currentProgress;
                    progressChanged = true;
                }

                // A Busy event keeps its status. Only an event that is no longer Busy has its
                // status raised by a failing detail.
                if (eventProgress.Status != ProgressStatus.Busy)
                {
                    if (status == DetailStatus.Failed)
                    {
                        if (eventProgress.Status != ProgressStatus.Failed)
                        {
                            eventProgress.Status = ProgressStatus.Failed;
                            progressChanged = true;
                        }
                    }
                    else if (status == DetailStatus.Error)
                    {
                        // Failed outranks Error. Example: a Success event gets an Error detail and
                        // becomes Error; a later Failed detail makes it Failed. An Error detail
                        // never turns a Failed event back to Error.
                        switch (eventProgress.Status)
                        {
                            case ProgressStatus.Error:
                            case ProgressStatus.Failed:
                                break;
                            default:
                                eventProgress.Status = ProgressStatus.Error;
                                progressChanged = true;
                                break;
                        }
                    }
                }

                // Same rule as in EndEvent: the maximum is raised to the current value when the
                // current value is greater.
                if (eventProgress.CurrentProgress > eventProgress.MaximumProgress)
                {
                    LogService.Info(
                        "Adjusting the maximumProgress[{MaximumProgress}] to the greater currentProgress[{CurrentProgress}]",
                        maximumProgress, currentProgress);
                    eventProgress.MaximumProgress = eventProgress.CurrentProgress;
                }

                // Filter invalid eventlevels
                // Default log all
                var logDetail = true;
                // When the incoming EventLevel is lower than the request log level we log nothing.
                if ((int) level > (int) ProjectConfiguration.Current.EventLevel)
                {
                    // The numbers behind EventLevel decide, not the names. Example: with the
                    // configured level numbered 2, an incoming level numbered 3 is dropped.
                    logDetail = false;
                    LogService.Debug("Ignore add because incoming level " + level +
                                     " is lower than threshold level " + ProjectConfiguration.Current.EventLevel);
                    if (!progressChanged)
                    {
                        // Returns -1, the same id as when the detail is dropped but the progress
                        // is still written.
                        return EmptyProgress;
                    }
                }

                EventDetail eventDetail = null;
                if (logDetail)
                {
                    eventDetail =
                        new EventDetail(progressId)
                        {
                            Level = level,
                            Action = action,
                            Description = description,
                            Status = status
                        };
                    // A missing or empty stream stores no payload and forces the data type to
                    // None. A data type given without data is only logged.
                    if (data == null || data.Length == 0)
                    {
                        if (dataType != EventDataType.None)
                        {
                            LogService.Debug(
                                "A 'dataType' different from 'None' has been specified, but no data has been provided in parameter 'data'.");
                        }

                        eventDetail.DataType = EventDataType.None;
                    }
                    else
                    {
                        eventDetail.DataType = dataType;
                        // Size is taken from Stream.Length, so data must be a stream that supports
                        // Length.
                        eventDetail.Size = data.Length;
                    }
                }

                using (var scope = GetTransactionScope(_transactionScopeOption))
                {
                    var depositor = new TableDepositor();
                    // The progress row is written only when a counter or the status actually
                    // changed, and only then does its modification date move.
                    if (progressChanged)
                    {
                        eventProgress.ModificationDate =
                            eventProgress.DateTimeKind == DateTimeKind.Utc
                                ? BlockTimeStampHelper.GetUTC()
                                : BlockTimeStampHelper.Get();
                        depositor.Lock(eventProgress);
                        depositor.Update(eventProgress);
                    }

                    if (logDetail)
                    {
                        depositor.Insert(eventDetail);
                        // The new detail id is read back after Insert and used as the key of the
                        // payload row.
                        detailId = eventDetail.DetailId;
                        if (data != null && data.Length > 0)
                        {
                            var eventData = new EventData(detailId);
                            depositor.Insert(eventData, data);
                        }
                    }

				    scope.Complete();
                }

                LogService.Debug($"DetailId '{detailId}");
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(currentTimeStampValue);
                LogService.MethodExit(mToken);
            }

            return detailId;
        }

        /// <summary>
        /// Delete the progress event and all it's children.
        /// </summary>
        public void DeleteByProgressId(long progressId, bool deleteFailedEvents, bool deleteBusyEvents)
        {
            try
            {
                // Deletes a progress after checking its overall status. Failed and Busy events are
                // refused unless the matching flag allows them. The status checked is the one
                // derived from the children, so a stored Busy parent whose children have all
                // succeeded counts as Success.
                LogService.MethodEnter();
                var selector = new EventMonitorSelector(ISHEventMonitorLevel.Progress);
                var progressIds = new UniqueLongList(progressId);
                var resultSet = selector.RetrieveByProgressIds(progressIds, null,
                    GenerateProgressRequestedMetadata());

                EventProgress eventProgress;
                if (resultSet.Count > 0)
                {
                    eventProgress = new EventProgress(resultSet[0]);
                }
                else
                {
                    throw new
                        InvalidObjectException("event", IshConverter.ToString(progressId),
                            "progressId",
                            IshConverter.ToString(progressId));
                }

                // Counters are not needed here, only the status.
                CalculateOverallStatus(eventProgress, selector, false, false);

                if (!deleteFailedEvents && eventProgress.Status == ProgressStatus.Failed)
                {
                    // Error and Success events pass both checks, so they are deleted whatever the
                    // flags say.
                    throw new
                        CannotDeleteEventException(IshConverter.ToString(progressId),
                            eventProgress.Status.ToString());
                }

                if (!deleteBusyEvents && eventProgress.Status == ProgressStatus.Busy)
                {
                    throw new
                        CannotDeleteEventException(IshConverter.ToString(progressId),
                            eventProgress.Status.ToString());
                }

                // Required joins a caller's transaction if there is one, unlike the RequiresNew
                // used by the create and update methods.
                using (var scope = GetTransactionScope(TransactionScopeOption.Required))
                {
                    var depositor = new TableDepositor();
                    depositor.Lock(eventProgress);
                    depositor.Delete(eventProgress);
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Create a new event.
        /// </summary>
        public long CreateEvent(string eventType, string description, long? parentProgressId, int? maximumProgress,
            ref string eventId)
        {
            // Nullable front end to StartEvent: a null parent becomes -1 (a root event) and a null
            // maximum becomes 100.
            if (!parentProgressId.HasValue)
            {
                parentProgressId = EmptyParentProgressId;
            }

            if (!maximumProgress.HasValue)
            {
                maximumProgress = DefaultMaximumProgress;
            }

            return StartEvent(eventType, description, (long) parentProgressId, (int) maximumProgress, ref eventId);
        }

        #endregion

        #region Structure

        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType,
            MetadataBindings metadataBindings, bool enableSmartTagging)
        {
            // Describes the event type's columns: progress columns at EventProgress level and
            // detail columns at EventProgressDetail level. Each column is flagged as displayable,
            // changeable, id and sortable. Any other ISHType is refused.
            if (ishType != ISHType.ISHEvent)
                throw new
                    Dalvovia.Utilities.Common.Exceptions.NotImplementedException($"IshType definition is not applicable to type {GetType().Name}");
            var projectConfiguration = ProjectConfiguration.Current;
            var ishTypeDefinition = new IshTypeDefinition(new IshTableType(ISHType.ISHEvent, projectConfiguration));
            var tableSetup = projectConfiguration.TableSetup;
            var systemCreateFields = InitializeSystemFields(crudMode.Create);
            var systemUpdateFields = InitializeSystemFields(crudMode.Update);
            // Columns in this list are marked not sortable at both levels.
            var notDisplayableFields = new List<string>
            {
                "DATETIMEKIND",
                "PARENTPROGRESSID",
                "PROCESSID",
                "THREADID"
            };
            var isIdField = new List<string>
            {
                "PROGRESSID",
                "EVENTID",
                "EVENTTYPE"
            };
            // progressId
            foreach (var tableColumn in tableSetup.GetTableDefinition(ISHEventMonitorLevel.Progress))
            {
                // DATETIMEKIND is left out of the definition at both levels.
                if (tableColumn.Name == "DATETIMEKIND")
                    continue;
                // Displayable means not filled by the system on create; changeable means not fixed
                // on update. Example: DESCRIPTION is displayable but not changeable, and
                // CURRENTPROGRESS is both.
                var isDisplayableField = !systemCreateFields.Contains(tableColumn.Name);
                var isChangeableField = !systemUpdateFields.Contains(tableColumn.Name);
                var isIsIdField = isIdField.Contains(tableColumn.Name);
                var isSortableField = !notDisplayableFields.Contains(tableColumn.Name);
                ishTypeDefinition.Add(new IshColumnDefinition(tableColumn, ISHLevel.EventProgress, isDisplayableField,
                    isChangeableField, isIsIdField, isSortableField));
            }

            var isIdDetailField = new List<string>
            {
                "DETAILID"
            };
            // detailId
            foreach (var tableColumn in tableSetup.GetTableDefinition(ISHEventMonitorLevel.Detail))
            {
                if (tableColumn.Name == "DATETIMEKIND")
                    continue;
                var isDisplayableField = !systemCreateFields.Contains(tableColumn.Name);
                var isIsIdField = isIdDetailField.Contains(tableColumn.Name);
                var isSortableField = !notDisplayableFields.Contains(tableColumn.Name);
                // Detail columns are never changeable.
                ishTypeDefinition.Add(new IshColumnDefinition(tableColumn, ISHLevel.EventProgressDetail, isDisplayableField,
                    false, isIsIdField, isSortableField));
            }

            return ishTypeDefinition;
        }

        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            // Read gives an empty list. Create lists the columns the system fills in. Update adds
            // the columns that are fixed once the row exists, so the Update list contains every
            // Create entry.
            var systemFields = new List<string>();
            if (crudMode != crudMode.Read)
            {
                systemFields.Add("PROGRESSID");
                systemFields.Add("DETAILID");
                systemFields.Add("CREATIONDATE");
                systemFields.Add("MODIFICATIONDATE");
                systemFields.Add("USERID");
                systemFields.Add("HOSTNAME");
                systemFields.Add("PROCESSID");
                systemFields.Add("THREADID");
                systemFields.Add("EVENTDATASIZE");
                systemFields.Add("DATETIMEKIND");
            }

            if (crudMode == crudMode.Update)
            {
                systemFields.Add("EVENTID");
                systemFields.Add("EVENTTYPE");
                systemFields.Add("DESCRIPTION");
                systemFields.Add("PARENTPROGRESSID");
                systemFields.Add("ACTION");
                systemFields.Add("EVENTLEVEL");
                systemFields.Add("EVENTDATATYPE");
            }

            return systemFields;
        }

        private void AddValidationFields(TableFieldValues requestedTableFieldValues,
            ISHEventMonitorLevel requestedLevel)
        {
            // The progress level has no detail columns, so nothing is added there.
            if (requestedLevel == ISHEventMonitorLevel.Progress)
            {
                return;
            }

            // The column definition comes from the detail table and is keyed by the detail level's
            // name. An entry already present is not added again.
            if (!requestedTableFieldValues.Contains("EVENTDATASIZE",
                ISHEventMonitorLevel.Detail.ToStringFast()))
            {
                requestedTableFieldValues.Add(
                    new NumberTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(
                        "ISH_EVENTPROGRESSDETAILS",
                        "EVENTDATASIZE")), ISHEventMonitorLevel.Detail.ToStringFast());
            }
        }

        private static ProgressStatus CalculateFinalStatus(long progressId)
        {
            // Status from a progress's own details: any Failed detail gives Failed, otherwise any
            // Error detail gives Error, otherwise Success. Failed is checked first so it wins when
            // both exist. At most two detail queries run.
            var selector = new EventMonitorSelector(ISHEventMonitorLevel.Detail);
            var progressIds = new UniqueLongList(progressId);


            var filterFields = new IshEventFilterFields();
            filterFields.Add(new IshEventFilterField("STATUS",
                ISHEventMonitorLevel.Detail, FilterFieldValueOperator.Equal,
                new UniqueStringList(Enumerations.ConvertDetailStatusToString(DetailStatus.Failed))));
            var filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(filterFields);
            var filterResultSet = selector.RetrieveByProgressIds(progressIds, filterFieldValues, null);
            if (filterResultSet.Count > 0)
            {
                return ProgressStatus.Failed;
            }

            var filterFields2 = new IshEventFilterFields();
            filterFields2.Add(new IshEventFilterField("STATUS",
                ISHEventMonitorLevel.Detail, FilterFieldValueOperator.Equal,
                new UniqueStringList(Enumerations.ConvertDetailStatusToString(DetailStatus.Error))));
            var filterFieldValues2 = CoreFilterFieldValueFactory.GenerateFilterFieldValues(filterFields2);
            var filterResultSet2 = selector.RetrieveByProgressIds(progressIds, filterFieldValues2, null);
            if (filterResultSet2.Count > 0)
            {
                return ProgressStatus.Error;
            }

            return ProgressStatus.Success;
        }

        private void AppendFilters(IshEventFilterFields metadataFilter, UniqueStringList eventTypes,
            DateTime? modifiedSince, UserFilter userFilter)
        {
            // modifiedSince
            if (modifiedSince != null)
            {
                var modifiedSinceFilterValues = new UniqueStringList();
                modifiedSinceFilterValues.Add(IshConverter.ToString(modifiedSince.Value,
                    Authorization.Current.InputDateTimeFormat, DateTimeKind.Local));
                var modifiedSinceFilterField = new IshEventFilterField("MODIFICATIONDATE",
                    ISHEventMonitorLevel.Progress, FilterFieldValueOperator.GreaterThanOrEqual,
                    modifiedSinceFilterValues);
                metadataFilter.Add(modifiedSinceFilterField);
            }

            if (eventTypes != null && eventTypes.Count > 0)
            {
                // eventTypes
                IshEventFilterField eventTypesFilterField;
                if (eventTypes.Count == 1)
                {
                    eventTypesFilterField =
                        new IshEventFilterField("EVENTTYPE", ISHEventMonitorLevel.Progress,
                            FilterFieldValueOperator.Equal, eventTypes);
                }
                else
                {
                    eventTypesFilterField =
                        new IshEventFilterField("EVENTTYPE", ISHEventMonitorLevel.Progress,
                            FilterFieldValueOperator.In, eventTypes);
                }

                metadataFilter.Add(eventTypesFilterField);
            }

            if (userFilter != UserFilter.All)
            {
                // Every value other than All limits results to the current user's card id.
                var userIdFilterValues = new UniqueStringList(
                    IshConverter.ToString(Authorization.Current.UserCardId));
                var userIdFilterField = new IshEventFilterField("USERID",
                    ISHEventMonitorLevel.Progress, FilterFieldValueOperator.Equal,
                    userIdFilterValues);
                metadataFilter.Add(userIdFilterField);
            }
        }

        private void CalculateOverallStatus(EventProgress eventProgress, EventMonitorSelector selector, bool calculateCurrentProgress,
            bool calculateMaximumProgress)
        {
            // Replaces a Busy progress's status with one derived from its direct children; other
            // statuses stay as they are. Any Busy child keeps the parent Busy. Otherwise Failed
            // beats Error, which beats Success. Example: children Success, Error and Failed give
            // Failed, while children Success and Busy give Busy. Without children, the parent's
            // own details decide through CalculateFinalStatus.
            if (eventProgress.Status == ProgressStatus.Busy)
            {
                var requestedMetadata = new IshEventRequestedFields();
                requestedMetadata.Add(new IshEventRequestedField("STATUS",
                    ISHEventMonitorLevel.Progress));
                if (calculateCurrentProgress)
                {
                    requestedMetadata.Add(new IshEventRequestedField("CURRENTPROGRESS",
                        ISHEventMonitorLevel.Progress));
                }

                if (calculateMaximumProgress)
                {
                    requestedMetadata.Add(new IshEventRequestedField("MAXIMUMPROGRESS",
                        ISHEventMonitorLevel.Progress));
                }

                var resultSet = selector.RetrieveChildren(eventProgress.ProgressId,
                    CoreTableFieldValueFactory.GenerateFieldValues(requestedMetadata));
                var eventList = new EventList();
                eventList.Add(resultSet);
                ProgressStatus progressStatus;
                if (eventList.ProgressList.Count > 0)
                {
                    progressStatus = ProgressStatus.Success;
                    foreach (var childEntry in eventList.ProgressList.Values)
                    {
                        if (childEntry.Status == ProgressStatus.Busy)
                        {
                            // Leaving the loop at once is enough, since no later child can change
                            // a Busy result.
                            progressStatus = ProgressStatus.Busy;
                            break;
                        }

                        if (childEntry.Status == ProgressStatus.Failed)
                        {
                            progressStatus = ProgressStatus.Failed;
                        }
                        else if (childEntry.Status == ProgressStatus.Error && progressStatus != ProgressStatus.Failed)
                        {
                            // Error does not replace a Failed found earlier, so the order of the
                            // children does not change the result.
                            progressStatus = ProgressStatus.Error;
                        }
                    }

                    if (calculateCurrentProgress || calculateMaximumProgress)
                    {
                        // Counters are summed as the parent's own value plus every child's, even
                        // when the status loop stopped early. Example: parent 10 of 100 with
                        // children 50 of 100 and 20 of 50 gives 80 of 250.
                        var currentProgress = 0;
                        if (calculateCurrentProgress)
                        {
                            currentProgress = eventProgress.CurrentProgress;
                        }

                        var maximumProgress = 0;
                        if (calculateMaximumProgress)
                        {
                            maximumProgress = eventProgress.MaximumProgress;
                        }

                        foreach (var child in eventList.ProgressList.Values)
                        {
                            if (calculateCurrentProgress)
                            {
                                currentProgress += child.CurrentProgress;
                            }

                            if (calculateMaximumProgress)
                            {
                                maximumProgress += child.MaximumProgress;
                            }
                        }

                        if (calculateCurrentProgress)
                        {
                            eventProgress.CurrentProgress = currentProgress;
                        }

                        if (calculateMaximumProgress)
                        {
                            eventProgress.MaximumProgress = maximumProgress;
                        }
                    }
                }
                else
                {
                    LogService.Warn(
                        $"The event '{eventProgress}' has no child events. The overall status is indeterminated.");
                    // A Busy event with no children is judged by its own details.
                    progressStatus = CalculateFinalStatus(eventProgress.ProgressId);
                }

                eventProgress.Status = progressStatus;
            }
        }

        private void MergeOverviewResults(EventMonitorFilterResultSet resultSet, EventMonitorSelector selector, ProgressStatusFilter statusFilter,
            EventList eventList, bool calculateCurrentProgress, bool calculateMaximumProgress)
        {
            // Adds rows not yet in eventList when their overall status matches the filter flags.
            // Failed admits both Failed and Error, as in the first overview query. Each status
            // matches at most one of the four checks, so an id is added once.
            foreach (var entry in resultSet)
            {
                if (eventList.ProgressList.ContainsKey(entry.ProgressId))
                    continue;
                var eventProgress = new EventProgress(entry);
                this.CalculateOverallStatus(eventProgress, selector, calculateCurrentProgress, calculateMaximumProgress);
                if ((statusFilter & ProgressStatusFilter.Busy) == ProgressStatusFilter.Busy &&
                    eventProgress.Status == ProgressStatus.Busy)
                {
                    eventList.ProgressList.Add(eventProgress.ProgressId, eventProgress);
                }

                if ((statusFilter & ProgressStatusFilter.Failed) == ProgressStatusFilter.Failed &&
                    eventProgress.Status == ProgressStatus.Failed)
                {
                    eventList.ProgressList.Add(eventProgress.ProgressId, eventProgress);
                }

                if ((statusFilter & ProgressStatusFilter.Success) == ProgressStatusFilter.Success &&
                    eventProgress.Status == ProgressStatus.Success)
                {
                    eventList.ProgressList.Add(eventProgress.ProgressId, eventProgress);
                }

                if ((statusFilter & ProgressStatusFilter.Failed) == ProgressStatusFilter.Failed &&
                    eventProgress.Status == ProgressStatus.Error)
                {
                    eventList.ProgressList.Add(eventProgress.ProgressId, eventProgress);
                }
            }
        }

        private static TableFieldValues GenerateProgressRequestedMetadata()
        {
            // Progress fields needed to rebuild and update an EventProgress: the event id, the
            // status, both counters, and MODIFICATIONDATE together with DATETIMEKIND so a new
            // timestamp can follow the row's kind.
            var requestedMetadata = new IshEventRequestedFields();
            requestedMetadata.Add(new IshEventRequestedField("EVENTID",
                ISHEventMonitorLevel.Progress));
            requestedMetadata.Add(new IshEventRequestedField("STATUS",
                ISHEventMonitorLevel.Progress));
            requestedMetadata.Add(new IshEventRequestedField("MAXIMUMPROGRESS",
                ISHEventMonitorLevel.Progress));
            requestedMetadata.Add(new IshEventRequestedField("CURRENTPROGRESS",
                ISHEventMonitorLevel.Progress));
            requestedMetadata.Add(new IshEventRequestedField("MODIFICATIONDATE",
                ISHEventMonitorLevel.Progress));
            requestedMetadata.Add(new IshEventRequestedField("DATETIMEKIND",
                ISHEventMonitorLevel.Progress));
            return CoreTableFieldValueFactory.GenerateFieldValues(requestedMetadata);
        }

        #endregion
    }
}
