/*
 * Creates, reads and searches background tasks and describes their table columns.
 * CreateBackgroundTask first makes sure an event-monitoring progress id exists. It then either
 * runs the request at once through an execution facade, loaded by reflection from a companion
 * assembly, or stores a task row in one transaction for later processing, together with an
 * input-data row when input is given. GetBackgroundTask and Find turn the requested metadata into
 * field and filter lists and retrieve rows with a BackgroundTaskSelector. The facade and its
 * assembly name are cached in static fields shared by all instances. BackgroundTaskException
 * carries the error number and message returned by a failed synchronous run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Transactions;
using System.Linq;
using Dalvovia.RalreRa.Business.BackgroundTasks.Helpers;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.BackgroundTask;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.BackgroundTaskObjects;
using Dalvovia.RalreRa.Components.Settings.BackgroundTask;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.BackgroundTask.Selector;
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
using BackgroundTaskObjects = Dalvovia.RalreRa.Components.BackgroundTaskObjects;
using LOVValue = Dalvovia.RalreRa.Configuration.LOVValue;
using Enumerations = Dalvovia.RalreRa.Configuration.Enumerations;

namespace Dalvovia.RalreRa.Business
{
    public class BackgroundTask : BusinessClass, IBackgroundTask
    {
        // AssemblyLoad needs sn token
        private const string DalvoviaRalreRaBackgroundTaskName = "Dalvovia.RalreRa.BackgroundTask";
        /// <summary>
        /// Computed on first access and then reused by every instance for the lifetime of the
        /// process.
        /// </summary>
        private static string _dalvoviaRalreRaBackgroundTaskAssemblyName = string.Empty;
        /// <summary>
        /// Facade instance created on first access and then reused for every synchronous execution.
        /// </summary>
        private static IDalvoviaRalreRaBackgroundTaskExecution _dalvoviaRalreRaBackgroundTaskExecution;
        private static string DalvoviaRalreRaBackgroundTaskAssemblyName
        {
            get
            {
                if (!string.IsNullOrEmpty(_dalvoviaRalreRaBackgroundTaskAssemblyName))
                    return _dalvoviaRalreRaBackgroundTaskAssemblyName;

                // Builds the companion assembly's strong name from this assembly's version,
                // culture and public key with the fixed name swapped in. The load therefore
                // resolves only a build with the same version and key.
                var assemblyName = typeof(BackgroundTask).Assembly.GetName();
                // the background task has the same sign key
                var myAssemblyNameV2 = new AssemblyName
                {
                    Name = DalvoviaRalreRaBackgroundTaskName,
                    Version = assemblyName.Version,
                    CultureInfo = assemblyName.CultureInfo
                };
                myAssemblyNameV2.SetPublicKey(assemblyName.GetPublicKey());
                _dalvoviaRalreRaBackgroundTaskAssemblyName = myAssemblyNameV2.ToString();
                return _dalvoviaRalreRaBackgroundTaskAssemblyName;
            }
        }

        private static IDalvoviaRalreRaBackgroundTaskExecution DalvoviaRalreRaBackgroundTaskExecution
        {
            get
            {
                if (null != _dalvoviaRalreRaBackgroundTaskExecution)
                    return _dalvoviaRalreRaBackgroundTaskExecution;
                // Loads the assembly by that display name and creates the Facade type through its
                // parameterless constructor. If the assembly or type cannot be found, Load or
                // CreateInstance throws and nothing is cached, so the next call tries again.
                Assembly taskAssembly = Assembly.Load(DalvoviaRalreRaBackgroundTaskAssemblyName);
                _dalvoviaRalreRaBackgroundTaskExecution = (IDalvoviaRalreRaBackgroundTaskExecution)Activator.CreateInstance(taskAssembly.GetType("Dalvovia.RalreRa.BackgroundTask.Facade"));
                return _dalvoviaRalreRaBackgroundTaskExecution;
            }
        }

        /// <summary>
        /// Convenience overload. Null or empty text is passed on as a null stream, which stores no
        /// input-data row. Any other text is written into a memory stream that is disposed as soon
        /// as the stream-based overload returns.
        /// </summary>
        internal long CreateBackgroundTask(IshLovValue eventType, string inputData, ref long progressId, string hashId = null, DateTime? startAfter = null)
        {
            if (string.IsNullOrEmpty(inputData))
            {
                return CreateBackgroundTask(eventType, (Stream)null, ref progressId, hashId, startAfter);
            }

            using (var inputDataStream = new MemoryStream())
            {
                IshConverter.ToStream(inputData, inputDataStream, null);
                return CreateBackgroundTask(eventType, inputDataStream, ref progressId, hashId, startAfter);
            }
        }

        /// <summary>
        /// Entry point for new requests. A zero or negative progressId is replaced and written back
        /// through ref. The method returns the stored task id, or 0 when the request ran
        /// synchronously and no row was stored.
        /// </summary>
        public long CreateBackgroundTask(IshLovValue eventType, Stream inputData, ref long progressId, string hashId, DateTime? startAfter = null)
        {
            // here the IshEventType has been checked and is valid
            TimerToken timerToken = LogService.MethodEnter(true);

            #region ICM only: use TimeStamp parameter + Request to queue

            // Set returns a value that the finally block hands back to Reset, so the previous
            // state is restored even when creation throws.
            var blockTimeStamp = BlockTimeStampHelper.Set();

            long taskId = 0;

            #endregion ICM only: use TimeStamp parameter + Request to queue

            try
            {
                // A caller passing 0 gets a new progress id from event monitoring, which the
                // caller can then use to follow the request. A positive id is reused as given.
                if (progressId <= 0)
                {
                    progressId = InitializeEventMonitorLogging(eventType.Value);
                }

                #region ICM only: use TimeStamp parameter + Request to queue

                if (null != inputData)
                {
                    // Rewinds the stream so the synchronous run and the insert both read from the
                    // start. A stream just filled by the string overload, for example, would
                    // otherwise be positioned at its end.
                    inputData.Position = 0;
                }

                // Configuration decides the path for each event type. On the synchronous path
                // taskId stays 0.
                if (ExecuteSynchronously(eventType.Value))
                {
                    ExecuteBackgroundTaskSynchronously(eventType.Value, inputData, progressId);
                }
                else
                {
                    //Create a task in the ISHBackgroundTask database table
                    taskId = CreateBackgroundTask(eventType, inputData, progressId, hashId, startAfter);
                }

                return taskId;
                #endregion ICM only: use TimeStamp parameter + Request to queue

            }
            finally
            {
                BlockTimeStampHelper.Reset(blockTimeStamp);
                LogService.MethodExit(timerToken);
            }
        }

        public IshBackgroundTasks GetBackgroundTask(long taskId, IshBackgroundTaskRequestedFields requestedMetadata, bool includeInputData, out MemoryStream inputData)
        {
            // Assigned before the try so callers get null unless input data was requested and
            // found.
            inputData = null;
            try
            {
                LogService.MethodEnter();
                TableDefinition tableDefinition = BackgroundTaskObjects.BackgroundTask.BackgroundTaskTableDefinition;
                var backgroundTaskLevel = RequestedLevelFactory.Calculate(requestedMetadata, new IshBackgroundTaskFilterFields());
                TableFieldValues fieldValues = CoreTableFieldValueFactory.GenerateFieldValues(requestedMetadata);
                if (includeInputData)
                {
                    // include the inputdata field in the creation of the bgtask object
                    var extraTableFieldValue = new NumberTableFieldValue(tableDefinition["INPUTDATAID"]);
                    // INPUTDATAID is added at task level only when it is not already requested, so
                    // the retrieved task carries its input-data reference without adding the field
                    // twice.
                    if (!fieldValues.Contains(extraTableFieldValue, Enumerations.ToStringFast(ISHBackgroundTaskLevel.Task)))
                        fieldValues.Add(extraTableFieldValue);
                }

                var filterFieldValues = new FilterTableFieldValues();
                // Restricts the query to rows whose TASKID equals this id, formatted with the
                // current culture.
                filterFieldValues.Add(new NumberFilterTableFieldValue(tableDefinition["TASKID"], new UniqueStringList(taskId.ToString(System.Globalization.CultureInfo.CurrentCulture)), FilterFieldValueOperator.Equal));
                var backgroundTaskSelector = new BackgroundTaskSelector(backgroundTaskLevel);

                var results = new BackgroundTaskObjects.BackgroundTasks();
                results.Add(backgroundTaskSelector.Retrieve(filterFieldValues, fieldValues));
                // When no row matches the id, InvalidObjectException is thrown instead of
                // returning an empty collection.
                if (!results.TaskList.TryGetValue(taskId, out var backgroundTask))
                {
                    throw new InvalidObjectException("background task", taskId.ToString(System.Globalization.CultureInfo.CurrentCulture), "taskId", taskId.ToString(System.Globalization.CultureInfo.CurrentCulture));
                }

                if (includeInputData)
                {
                    // The input data is read from the task object that was just retrieved, so it
                    // matches the returned metadata.
                    inputData = backgroundTask.GetInputData();
                }

                return new IshBackgroundTasks(results, requestedMetadata);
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

        public IshBackgroundTasks Find(DateTime modifiedSince, UserFilter userFilter, IshBackgroundTaskFilterFields metadataFilter, IshBackgroundTaskRequestedFields requestedMetadata)
        {

            try
            {
                LogService.MethodEnter();
                // The level is calculated before the date and user filters are added below, so
                // only the caller's own filter fields affect it.
                var backgroundTaskLevel = RequestedLevelFactory.Calculate(requestedMetadata, metadataFilter);

                // metadataFilter is modified in place: the caller's collection gains a
                // MODIFICATIONDATE field, and possibly a USERID field.
                AddModifiedSinceFilter(modifiedSince, metadataFilter);
                // Any value other than UserFilter.All limits the results to tasks whose USERID
                // equals the current user's card id.
                if (userFilter != UserFilter.All)
                {
                    var userIdentifierList = new UniqueStringList();
                    userIdentifierList.Add(Authorization.Current.UserCardId.ToString(System.Globalization.CultureInfo.CurrentCulture));
                    var userFilterField = new IshBackgroundTaskFilterField("USERID", ISHBackgroundTaskLevel.Task, FilterFieldValueOperator.Equal, userIdentifierList);
                    metadataFilter.Add(userFilterField);
                }

                // Filter fields are converted only after both extra fields have been added, so the
                // query includes them.
                FilterTableFieldValues filterFieldValue = CoreFilterFieldValueFactory.GenerateFilterFieldValues(metadataFilter);

                TableFieldValues fieldValues = CoreTableFieldValueFactory.GenerateFieldValues(requestedMetadata);
                var backgroundTaskSelector = new BackgroundTaskSelector(backgroundTaskLevel);

                var results = new BackgroundTaskObjects.BackgroundTasks();
                results.Add(backgroundTaskSelector.Retrieve(filterFieldValue, fieldValues));

                return new IshBackgroundTasks(results, requestedMetadata);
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
        /// Retrieve the packaged data objects
        /// </summary>
        /// <param name="ishDataRefs">Unique collection of long</param>
        /// <returns>IshBackgroundTaskDataObjects</returns>
        public IshBackgroundTaskDataObjects RetrieveDataObjectByIshDataRefs(UniqueLongList ishDataRefs)
        {
            try
            {
                // Each id is wrapped without being checked here.
                return GetBackgroundTaskDataObjects(ishDataRefs);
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

        //Return the background task data objects defined within the datarefs
        private static IshBackgroundTaskDataObjects GetBackgroundTaskDataObjects(UniqueLongList ishDataRefs)
        {
            IshBackgroundTaskDataObjects retIshBackgroundTaskDataObjects = new IshBackgroundTaskDataObjects();
            // Null input yields an empty collection rather than an error.
            if (null == ishDataRefs)
            {
                return retIshBackgroundTaskDataObjects;
            }
            foreach (long dataId in ishDataRefs.ToList())
            {
                // Creates one data object per id, in the order the list returns them.
                retIshBackgroundTaskDataObjects.Add(new BackgroundTaskData(dataId));
            }
            return retIshBackgroundTaskDataObjects;
        }

        /// <summary>
        /// Adding filter fields to metadataFilter object
        /// </summary>
        /// <param name="modifiedSince">metadata filter field modification date</param>
        /// <param name="metadataFilter">IshBackgroundTaskFilterFields</param>
        private static void AddModifiedSinceFilter(DateTime modifiedSince, IshBackgroundTaskFilterFields metadataFilter)
        {
            // The date is formatted as local time in the current user's input date-time format. It
            // becomes an inclusive lower bound, so a task modified exactly at modifiedSince is
            // included.
            UniqueStringList values = new UniqueStringList { IshConverter.ToString(modifiedSince, Authorization.Current.InputDateTimeFormat, DateTimeKind.Local) };
            IshBackgroundTaskFilterField modificationDateFilter = new IshBackgroundTaskFilterField("MODIFICATIONDATE", ISHBackgroundTaskLevel.Task, FilterFieldValueOperator.GreaterThanOrEqual, values);
            metadataFilter.Add(modificationDateFilter);
        }

        #region INTERNAL
        internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging)
        {
            // Only ISHBackgroundTask has a definition here; any other type throws.
            if (ishType != ISHType.ISHBackgroundTask)
            {
                throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("IshType definition is not applicable to type " + GetType().Name);
            }
            var config = ProjectConfiguration.Current;
            var retVal = new IshTypeDefinition(new IshTableType(ISHType.ISHBackgroundTask, config));
            var tableSetup = config.TableSetup;
            // A column can be set on create, or changed on update, only when it is missing from
            // that mode's system-field list. STATUS is in both lists, so it can be neither created
            // nor updated. EVENTTYPE is only in the Update list, so it can be given when a task is
            // created but not changed afterwards.
            List<string> systemFieldsCreate = InitializeSystemFields(crudMode.Create);
            List<string> systemFieldsWrite = InitializeSystemFields(crudMode.Update);
            // Columns named here get isBasic false; every other column counts as basic.
            List<string> sharedInOverview = new List<string>() { "HASHID", "PROGRESSID", "TRACKINGID", "INPUTDATAID", "OUTPUTDATAID", "OUTPUT", "ERROR" };
            List<string> identifierFields = new List<string> { "TASKID" };
            // Task-level columns: TASKID alone is marked as identifier.
            foreach (ColumnDefinition column in tableSetup.GetTableDefinition(ISHBackgroundTaskLevel.Task))
            {
                bool create = !systemFieldsCreate.Contains(column.Name);
                bool update = !systemFieldsWrite.Contains(column.Name);
                bool identifier = identifierFields.Contains(column.Name);
                bool isBasic = !sharedInOverview.Contains(column.Name);
                retVal.Add(new IshColumnDefinition(column, ISHLevel.BackgroundTask, create, update, identifier, isBasic));
            }
            List<string> identifierFieldsHistory = new List<string> { "HISTORYID" };
            // History columns are never updatable, since update is passed as false, and HISTORYID
            // is their only identifier.
            foreach (ColumnDefinition column in tableSetup.GetTableDefinition(ISHBackgroundTaskLevel.History))
            {
                bool create = !systemFieldsCreate.Contains(column.Name);
                bool identifier = identifierFieldsHistory.Contains(column.Name);
                bool isBasic = !sharedInOverview.Contains(column.Name);
                retVal.Add(new IshColumnDefinition(column, ISHLevel.BackgroundTaskHistory, create, false, identifier, isBasic));
            }
            return retVal;
        }

        /// <summary>
        /// Read yields an empty list. Any other mode yields the 19 fields below, and Update adds 4
        /// more, for 23 in total.
        /// </summary>
        protected override List<string> InitializeSystemFields(crudMode crudMode)
        {
            var retVal = new List<string>();
            if (crudMode != crudMode.Read)
            {
                retVal.Add("TASKID");
                retVal.Add("USERID");
                retVal.Add("STATUS");
                retVal.Add("TRACKINGID");
                retVal.Add("INPUTDATAID");
                retVal.Add("OUTPUTDATAID");
                retVal.Add("CREATIONDATE");
                retVal.Add("MODIFICATIONDATE");
                retVal.Add("LEASEDON");
                retVal.Add("LEASEDBY");
                retVal.Add("CURRENTATTEMPT");
                retVal.Add("HISTORYID");
                retVal.Add("EXITCODE");
                retVal.Add("ERRORNUMBER");
                retVal.Add("OUTPUT");
                retVal.Add("ERROR");
                retVal.Add("STARTDATE");
                retVal.Add("ENDDATE");
                retVal.Add("HOSTNAME");
            }
            // These four can be supplied when a task is created but become read-only afterwards.
            if (crudMode == crudMode.Update)
            {
                retVal.Add("EVENTTYPE");
                retVal.Add("PROGRESSID");
                retVal.Add("HASHID");
                retVal.Add("EXECUTEAFTERDATE");
            }
            return retVal;
        }

        private static bool ExecuteSynchronously(string eventType)
        {
            LogService.MethodEnter();
            try
            {
                // Asks the background task configuration whether this event type is handled
                // synchronously.
                return BackgroundTaskConfiguration.Get().XmlConfiguration.ExecuteSynchronously(eventType);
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

        private static void ExecuteBackgroundTaskSynchronously(string eventType, Stream inputData, long progressId)
        {
            LogService.MethodEnter(true);
            try
            {
                var eventMonitor = new EventMonitor();
                string message = "Request \"" + eventType + "\" will be handled synchronously.";
                // The start is recorded against the progress id, with the input stream attached,
                // before the facade runs.
                eventMonitor.AddEventDetail(progressId, EventLevel.Request, "Request started", message, DetailStatus.Success, EventDataType.String, inputData);
                LogService.Info(message);

                // Passes the caller's current authentication context string to the facade together
                // with the request.
                string authenticationContext = Application.GetAuthenticationContext();
                int errorCode = DalvoviaRalreRaBackgroundTaskExecution.ExecuteSynchronously(authenticationContext, eventType, inputData, progressId, out string errorMessage);
                // An error code of 0 means success. Any other code is logged, recorded as a failed
                // event detail and thrown as BackgroundTaskException carrying the facade's code
                // and message.
                if (errorCode == 0)
                {
                    message = "Request \"" + eventType + "\" finished successfully.";
                    LogService.Info(message);
                    eventMonitor.AddEventDetail(progressId, EventLevel.Request, "Request finished", message, DetailStatus.Success, EventDataType.None);
                }
                else
                {
                    message = $"Request \"{eventType}\" failed: {errorMessage} [errorCode:{errorCode}]";
                    LogService.Error(message);
                    eventMonitor.AddEventDetail(progressId, EventLevel.Request, "Request failed", message, DetailStatus.Failed, EventDataType.None);
                    throw new BackgroundTaskException(errorCode, errorMessage);
                }
            }
            catch (BackgroundTaskException)
            {
                // Rethrown untouched so the general handler below does not log the same failure a
                // second time.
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

        private static long InitializeEventMonitorLogging(string eventType)
        {
            TimerToken timerToken = LogService.MethodEnter(true);
            try
            {
                // The returned id is the one CreateBackgroundTask writes back to the caller.
                return EventMonitorHelper.InitializeEventMonitorLogging(eventType);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit("progressId", 0L, timerToken);
            }
        }

        #region Request + TimeStamp to queue
        /// <summary>
        /// Stores the request as a queued task. Unlike the public overload, progressId is passed by
        /// value and startAfter has no default, which keeps the two overloads apart.
        /// </summary>
        private long CreateBackgroundTask(IshLovValue eventType, Stream inputData, long progressId, string hashId, DateTime? startAfter)
        {
            TimerToken timerToken = LogService.MethodEnter(true);
            long taskId = 0;
            try
            {
                // The input-data row and the task row share one transaction. If either insert
                // throws, Complete is never reached, and disposing the scope discards both rows.
                using (TransactionScope transactionScope = GetTransactionScope())
                {
                    var backgroundTask = new BackgroundTaskObjects.BackgroundTask(eventType.LovValue, progressId, hashId, startAfter);
                    var tableDepositor = new TableDepositor();

                    // A null or zero-length stream stores no data row, and InputDataId is left as
                    // the task object set it.
                    if ((null != inputData) && (inputData.Length > 0))
                    {
                        var inputDataObject = new BackgroundTaskData();
                        tableDepositor.Insert(inputDataObject, inputData);
                        // The data row is inserted first because its DataId has to be on the task
                        // before the task row is written.
                        backgroundTask.InputDataId = inputDataObject.DataId;
                    }

                    tableDepositor.Insert(backgroundTask);
                    // Read after the insert, which is where the task gets its id.
                    taskId = backgroundTask.TaskId;
                    transactionScope.Complete();
                }
                // Runs after the scope is disposed, so the start is reported only for a committed
                // task.
                EventMonitorHelper.LogRequestStarted(progressId, eventType.Value, taskId, inputData);
                return taskId;
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                throw;
            }
            finally
            {
                LogService.MethodExit("taskId", taskId, timerToken);
            }
        }
        #endregion Request + TimeStamp to queue

        #endregion
    }

    public class BackgroundTaskException : System.ApplicationException
    {
        /// <summary>
        /// Resource id derived from the error number, or NoError when the number has none.
        /// </summary>
        public ExceptionConstants.ResourceIds ResourceId { get; private set; }

        public string Resource { get => ResourceId.ToString(); }

        public int ErrorNumber { get; private set; }

        /// <summary>
        /// Returns BaseDescription, the text supplied by the facade, instead of the base
        /// exception's message.
        /// </summary>
        public override string Message { get => BaseDescription; }

        public string BaseDescription { get; private set; }

        public BackgroundTaskException(int errorNumber, string errorMessage)
        {
            ILogService logService = LogService.Create(null);
            try
            {
                BaseDescription = errorMessage;
                ErrorNumber = errorNumber;
                try
                {
                    // An error number with no matching resource id ends in NoError instead of
                    // failing construction.
                    ResourceId = ExceptionConstants.ConvertToResourceId(errorNumber);
                }
                catch (ArgumentOutOfRangeException)
                {
                    ResourceId = ExceptionConstants.ResourceIds.NoError;
                }
            }
            catch (Exception ex)
            {
                // Converting the errorMessage to SystemFailureException to prevent recursive calling of this constructor
                logService.ErrorException($"Creating {nameof(BackgroundTaskException)} failed", ex);
                logService.ErrorVariables(nameof(errorNumber), errorNumber);
                logService.ErrorVariables(nameof(errorMessage), errorMessage);
                // The fallback takes description, resource id and number from a
                // SystemFailureException built from the same message.
                var systemFailureException = new SystemFailureException(errorMessage);
                BaseDescription = systemFailureException.Message;
                ResourceId = systemFailureException.ResourceId;
                ErrorNumber = systemFailureException.ErrorNumber;
            }
        }
    }
}
