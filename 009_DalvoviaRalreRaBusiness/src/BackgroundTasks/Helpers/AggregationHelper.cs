/*
 * Stores incoming event payloads as pending aggregation rows, keyed by the current context's
 * aggregation id and event type, and later merges each event type's pending rows into a single
 * background task. AddAggregation writes a row with its data blob and records the event type in
 * the per-context AggregationState. SubmitAllTasks walks those recorded types, loads the matching
 * rows and runs the configured aggregator over their input streams. Then, in one transaction, it
 * starts event monitoring, inserts the combined task and deletes the rows. If this fails, the rows
 * are kept and their attempt count and modification date are updated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Transactions;
using Dalvovia.RalreRa.Business.BackgroundTasks.Factories;
using Dalvovia.RalreRa.Business.BackgroundTasks.Interfaces;
using Dalvovia.RalreRa.Components.BackgroundTaskObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Table.Depositor;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Business.BackgroundTasks.Helpers
{
    using BackgroundTask = Dalvovia.RalreRa.Components.BackgroundTaskObjects.BackgroundTask;
    /// <summary>
    /// A helper-class which handles all aggregation-based-tasks.
    /// </summary>
    public static class AggregationHelper
    {
        private static readonly ILogService _logService = LogService.Create();

        /// <summary>
        /// Adds a new aggregation request
        /// </summary>
        /// <param name="eventTypeName">Identifies the incoming event type</param>
        /// <param name="eventData">Represents the incoming data</param>
        public static void AddAggregation(string eventTypeName, string eventData)
        {
            // Both helpers throw ObjectNotInitializedException unless their Set was called on the
            // current context first.
            var aggregationId = AggregationIdHelper.Get();
            var aggregationState = AggregationStateHelper.Get();

            // Encoding.Unicode is UTF-16 little-endian, so each char becomes two bytes ("ab" gives
            // 4 bytes). An empty string yields an empty stream, which SubmitAggregation stores
            // without a data row.
            var inStream = new MemoryStream(System.Text.Encoding.Unicode.GetBytes(eventData));
            // The event type is recorded only after the insert returns, so a failed insert leaves
            // UsedEventTypes unchanged.
            SubmitAggregation(eventTypeName, aggregationId, inStream);

            // Collect used event types
            aggregationState.UsedEventTypes.Add(eventTypeName);
        }

        /// <summary>
        /// Submits all tasks which are triggered by aggregation
        /// </summary>
        public static void SubmitAllTasks()
        {
            var aggregationId = AggregationIdHelper.Get();
            var aggregationState = AggregationStateHelper.Get();

            // UsedEventTypes is a HashSet, so each event type is submitted once per call however
            // many times AddAggregation ran for it. The set is not cleared here.
            foreach (var eventType in aggregationState.UsedEventTypes)
            {
                SubmitAllTasks(eventType, aggregationId);
            }
        }

        /// <summary>
        /// Handles all aggregations for the given event type
        /// </summary>
        /// <param name="eventTypeName">Identifies the incoming event type</param>
        /// <param name="aggregationId">The aggregation id to handle</param>
        public static void SubmitAllTasks(string eventTypeName, string aggregationId)
        {
            // Resolves the event type name to its value in the DEVENTTYPE list before delegating
            // to the LOVValue overload.
            var eventType = new LOVValueManagement(null).GetLOVValue("DEVENTTYPE", eventTypeName, false);
            SubmitAllTasks(eventType, aggregationId);
        }

        /// <summary>
        /// Handles all aggregations for the given event type
        /// </summary>
        /// <param name="eventType">Identifies the incoming event type</param>
        /// <param name="aggregationId">The aggregation id to handle</param>
        public static void SubmitAllTasks(LOVValue eventType, string aggregationId)
        {
            // Six column definitions of the aggregation table, created without values, are passed
            // to BackgroundTaskAggregations.Get together with the event type and aggregation id.
            TableFieldValues whereFieldValues = new TableFieldValues();
            whereFieldValues.Add(TableFieldValueFactory.GenerateTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(BackgroundTaskAggregation.BackgroundTaskAggregationTableDefinition.Name, "AGGREGATIONID")));
            whereFieldValues.Add(TableFieldValueFactory.GenerateTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(BackgroundTaskAggregation.BackgroundTaskAggregationTableDefinition.Name, "EVENTTYPE")));
            whereFieldValues.Add(TableFieldValueFactory.GenerateTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(BackgroundTaskAggregation.BackgroundTaskAggregationTableDefinition.Name, "USERID")));
            whereFieldValues.Add(TableFieldValueFactory.GenerateTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(BackgroundTaskAggregation.BackgroundTaskAggregationTableDefinition.Name, "INPUTDATAID")));
            whereFieldValues.Add(TableFieldValueFactory.GenerateTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(BackgroundTaskAggregation.BackgroundTaskAggregationTableDefinition.Name, "MODIFICATIONDATE")));
            whereFieldValues.Add(TableFieldValueFactory.GenerateTableFieldValue(ProjectConfiguration.Current.GetColumnDefinition(BackgroundTaskAggregation.BackgroundTaskAggregationTableDefinition.Name, "CURRENTATTEMPT")));

            BackgroundTaskAggregations aggregations = BackgroundTaskAggregations.Get(eventType, aggregationId, whereFieldValues);
            // With no pending rows, nothing is created and no transaction is opened.
            if (aggregations.Count > 0)
            {
                try
                {
                    // GetAggregator throws ArgumentException when eventType.Value has no handler
                    // definition. That, like a factory or aggregator failure, is caught below and
                    // counted as a failed attempt.
                    var aggregatorName = AggregationStateHelper.Get().GetAggregator(eventType.Value);
                    IAggregator aggregator = AggregatorFactory.Create(aggregatorName);

                    // Each row's input data becomes its own stream, in the order the rows were
                    // returned by Get.
                    List<MemoryStream> inStreams = aggregations.Select(x => x.GetInputData()).ToList();

                    // Monitor start, task insert and row deletion share one scope. If any of them
                    // throws before Complete, the work done in the scope is not committed, and the
                    // catch records the failed attempt on the rows.
                    using (var scope = TransactionScopeFactory.Create(TransactionScopeOption.Required))
                    {
                        _logService.Debug($"Initializing the new event for aggregations with event type [{eventType}], aggregation id [{aggregationId}]");
                        // The returned progressId ties the monitor event to the "Request started"
                        // detail written for the new task.
                        long progressId = EventMonitorHelper.InitializeEventMonitorLogging(eventType.Value);

                        // The combined stream is disposed as soon as StartBackgroundTask has
                        // stored it and logged it.
                        using (Stream aggregatedEventData = aggregator.Aggregate(inStreams))
                        {
                            _logService.Debug($"Starting the new background task for aggregations with event type [{eventType}], aggregation id [{aggregationId}]");
                            StartBackgroundTask(eventType, progressId, aggregatedEventData);
                        }

                        _logService.Debug($"Removing the aggregations with event type [{eventType}], aggregation id [{aggregationId}]");
                        // The deletion matches only event type id and aggregation id.
                        RemoveAggregations(eventType, aggregationId);

                        scope.Complete();

                        _logService.Debug($"New background task for aggregations with event type [{eventType}], aggregation id [{aggregationId}] was created.");
                    }

                    // The input streams are released after the transaction scope has been
                    // disposed.
                    foreach (MemoryStream inStream in inStreams)
                    {
                        inStream.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    // Aggregator was not defined or Aggregator failure
                    _logService.DebugException($"Submitting a task for aggregations with event type [{eventType}], aggregation id [{aggregationId}] failed.", ex);
                    // HandleError opens its own transaction, so the attempt update is committed
                    // independently of the rolled-back work above.
                    HandleError(aggregations);
                }
            }
        }

        /// <summary>
        /// Inserts the data row first so that its DataId can be set on the task before the task row
        /// is inserted. A null or empty stream leaves InputDataId unset.
        /// </summary>
        private static void StartBackgroundTask(LOVValue eventType, long progressId, Stream aggregatedEventData)
        {
            BackgroundTask bt = new BackgroundTask(eventType, progressId, string.Empty, null);

            TableDepositor td = new TableDepositor();
            if (aggregatedEventData != null && aggregatedEventData.Length > 0)
            {
                BackgroundTaskData btd = new BackgroundTaskData();
                td.Insert(btd, aggregatedEventData);
                bt.InputDataId = btd.DataId;
                // let original caller dispose of the data
            }

            td.Insert(bt);
            // The same stream that was just stored is handed to the monitor as the detail's data.
            EventMonitorHelper.LogRequestStarted(progressId, eventType.Value, bt.TaskId, aggregatedEventData);
        }

        /// <summary>
        /// Builds the delete condition from the event type's numeric id rather than its name,
        /// paired with the aggregation id.
        /// </summary>
        private static void RemoveAggregations(LOVValue eventType, string aggregationId)
        {
            TableDefinition definition = BackgroundTaskAggregation.BackgroundTaskAggregationTableDefinition;
            List<TableFieldValue> whereFieldValues = new List<TableFieldValue>();
            whereFieldValues.Add(new NumberTableFieldValue(definition["EVENTTYPE"], eventType.Id));
            whereFieldValues.Add(new StringTableFieldValue(definition["AGGREGATIONID"], aggregationId));

            TableDepositor td = new TableDepositor();
            td.Delete(definition, whereFieldValues);
        }

        /// <summary>
        /// Increments every failed row's attempt counter, for example from 2 to 3, and stamps a
        /// fresh UTC modification date, all in one transaction.
        /// </summary>
        private static void HandleError(BackgroundTaskAggregations aggregations)
        {
            using (var scope = TransactionScopeFactory.Create(TransactionScopeOption.Required))
            {
                TableDepositor depositor = new TableDepositor();

                foreach (var aggregation in aggregations)
                {
                    aggregation.CurrentAttempt += 1;
                    aggregation.ModificationDate = BlockTimeStampHelper.GetUTC();
                    depositor.Update(aggregation);
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// Submis an aggregation
        /// </summary>
        /// <param name="eventTypeName">Type of event</param>
        /// <param name="aggregationId">Aggregation id</param>
        /// <param name="inStream">Event data</param>
        private static void SubmitAggregation(string eventTypeName, string aggregationId, Stream inStream)
        {
            // The data row and the aggregation row commit together, so a row never refers to a
            // data blob that was not written.
            using (var scope = TransactionScopeFactory.Create(TransactionScopeOption.Required))
            {
                BackgroundTaskAggregation aggregation = new BackgroundTaskAggregation(eventTypeName, aggregationId);

                TableDepositor td = new TableDepositor();
                // A null or zero-length stream creates no data row, and the aggregation keeps no
                // InputDataId.
                if (inStream != null && inStream.Length > 0)
                {
                    BackgroundTaskData btd = new BackgroundTaskData();
                    td.Insert(btd, inStream);
                    aggregation.InputDataId = btd.DataId;
                    // let original caller dispose of the stream
                }
                td.Insert(aggregation);

                scope.Complete();
            }
        }
    }
}
