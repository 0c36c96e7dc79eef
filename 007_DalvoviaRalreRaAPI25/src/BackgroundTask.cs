using System;
using System.Collections.Generic;
using System.IO;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Core.Identity.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.API25
{
    /// <summary> The BackgroundTask class encapsulates access to all methods for background tasks.</summary>
    public class BackgroundTask : APIClass, IBackgroundTask25
    {
        private readonly Dalvovia.RalreRa.Business.Interfaces.IBackgroundTask _backgroundTask;
        private readonly ILOVValueParser _lovValueParser;

        private ILOVValueParser LovValueParser
        {
            // Falls back to a new parser per access when none was injected; the public
            // constructors never set the field, so only the test constructor supplies one.
            get { return _lovValueParser ?? new LOVValueParser(); }
        }

        /// <summary>Initialize a new instance of the <see cref="BackgroundTask"/> class</summary>
        /// <exception cref="RalreRaException">On error</exception>
        public BackgroundTask() : this(true) { }

        /// <summary>Initialize a new instance of the <see cref="BackgroundTask"/> class</summary>
        /// <param name="initializeCallContext">initialize the call context from the current client connection context, indirectly calls InitializeEnvironment, typically true for all clients. False is to be used by the context converters while initializing the call context themselves.</param>
        /// <exception cref="RalreRaException">On error</exception>
        public BackgroundTask(bool initializeCallContext) : base(initializeCallContext)
        {
            try
            {
                _backgroundTask = new Dalvovia.RalreRa.Business.BackgroundTask();
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                throw new RalreRaException(exc);
            }
        }

        /// <summary>Condensed constructor for better testability</summary>
        internal BackgroundTask(IBackgroundTask backgroundTask, IAuthorizationService authorizationService, ILogService logService, ILOVValueParser lovValueParser)
            : base(authorizationService, logService, false)
        {
            _backgroundTask = backgroundTask;
            _lovValueParser = lovValueParser;
        }

        /// <summary>Adds a backround task</summary>
        /// <param name="eventType">Must be a <b>EventTypeLovValue</b> so a valid value from the <see cref="LovTables">LovTables</see> should be used.</param>
        /// <param name="inputData">(Optional) Stream with input data that can be used by the background processor to identify and process the task.</param>
        /// <param name="progressId">(Optional) When supplied this background task will be related to an existing progressId, preferred method to avoid progressId tracking for background tasks.</param>
        /// <param name="progressId">(Optional) When no progress identifier is supplied <b>and</b> the <b>SaveTask</b> field is specified then this background task will be related to a new progressId created, otherwise zero(0) will be used as progessId.</param>
        /// <param name="hashId">(Optional) This is the hash code (should be unique for the task, e.g. pubid + eventType) ,is used to recognise duplicate tasks</param>
        /// <param name="startAfter">(Optional) Indicates the earliest time that the task can be started.</param>
        /// <returns>Background task id</returns>
        /// <exception cref="RalreRaException">On error</exception>
        public long CreateBackgroundTask(string eventType, Stream inputData, ref long progressId, string hashId, DateTime? startAfter = null)
        {
            // The input stream is left out of the entry log; only the scalar arguments are
            // recorded.
            var tt = LogService.MethodEnter(new[] { "eventType", "progressId", "hashId", "startAfter" }, new object[] { eventType, progressId, hashId, startAfter }, true);
            // Runs before the try block, so a failure here is not logged or wrapped by this
            // method's catch.
            InitializeMethod();
            try
            {
                // The event type is resolved to a list-of-values entry before anything is stored,
                // so an unknown type fails before the task is created.
                IshLovValue eventTypeLov = LovValueParser.ParseEventType("eventType", eventType);
                // progressId may be zero; per the parameter docs zero lets the business layer pick
                // or create a progress id, which is then written back through ref.
                progressId = NumericStandard.Conform("progressId", progressId, true, true);
                // hashId may be empty, meaning no duplicate detection key is supplied.
                hashId = StringParser.ParseString("hashId", hashId, true, false);

                long taskId = _backgroundTask.CreateBackgroundTask(eventTypeLov, inputData, ref progressId, hashId, startAfter);

                // Logged after the call because progressId can change through ref.
                LogService.InfoVariables("outProgressId", progressId);
                LogService.InfoVariables("outTaskId", taskId);
                return taskId;
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                LogService.ErrorVariables("eventType", eventType);
                // This logs progressId as it stands at failure, which may already be the conformed
                // or updated value rather than the caller's input.
                LogService.ErrorVariables("progressId", progressId);
                LogService.ErrorVariables("hashId", hashId);
                LogService.ErrorVariables("startAfter", startAfter);
                throw new RalreRaException(exc);
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }

        /// <summary>Gets a background task including a stream with input data that is set when creating the task. See <see cref="IBackgroundTask.CreateBackgroundTask"/></summary>
        /// <param name="taskId">The Id of the background task (as set by IshTask.Id)</param>
        /// <param name="xmlRequestedMetadata">Metadata to be returned</param>
        /// <param name="includeInputData">Should input data be included in return object?</param>
        /// <param name="inputData">Out param to hold the input data if this was set while creating the task</param>
        /// <param name="xmlTaskList">OUT (Obsolete) the <a href="HtmlDoc/Dalvovia.RalreRa.API.Schemas/Dalvovia.RalreRa.API25/Doc/IshBackgroundTaskDetails.html">IshBackgroundTaskDetails</a> list</param>
        /// <exception cref="RalreRaException">On error</exception>
        [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetBackgroundTask(long taskId, string xmlRequestedMetadata, bool includeInputData, out string xmlTaskList, out MemoryStream inputData)
        {
            // Thin wrapper kept for the out-parameter signature; all validation and logging happen
            // in the overload it calls.
            xmlTaskList = GetBackgroundTask(taskId, xmlRequestedMetadata, includeInputData, out inputData);
        }

        /// <summary>Gets a background task including a stream with input data that is set when creating the task. See <see cref="IBackgroundTask.CreateBackgroundTask"/></summary>
        /// <param name="taskId">The Id of the background task (as set by IshTask.Id)</param>
        /// <param name="xmlRequestedMetadata">Metadata to be returned</param>
        /// <param name="includeInputData">Should input data be included in return object?</param>
        /// <param name="inputData">Out param to hold the input data if this was set while creating the task</param>
        /// <returns>the <a href="HtmlDoc/Dalvovia.RalreRa.API.Schemas/Dalvovia.RalreRa.API25/Doc/IshBackgroundTaskDetails.html">IshBackgroundTaskDetails</a> list</returns>
        /// <exception cref="RalreRaException">On error</exception>
        public string GetBackgroundTask(long taskId, string xmlRequestedMetadata, bool includeInputData, out MemoryStream inputData)
        {
            var tt = LogService.MethodEnter(new[] { "taskId", "includeInputData" }, new object[] { taskId, includeInputData }, true);
            InitializeMethod();
            try
            {
                // Unlike progressId, the task id must be a real id; zero is not accepted per the
                // differing Conform flags.
                long id = NumericStandard.Conform("taskId", taskId, false, false);

                // Validation by ref can normalise the requested metadata before the field list is
                // built from it.
                Schema.Validate(SchemaId.ISHBackgroundTaskFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                BorderControl.BackgroundTask.IshBackgroundTaskRequestedFields taskFields = CreateTaskFields(xmlRequestedMetadata);

                string xmlTaskList = _backgroundTask.GetBackgroundTask(id, taskFields, includeInputData, out inputData).ToString();
                // The outgoing XML is validated against the task list schema as well, so a
                // malformed business result fails here instead of reaching the client.
                Schema.Validate(SchemaId.ISHBackgroundTasks, "xmlTaskList", xmlTaskList);
                return xmlTaskList;
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                LogService.ErrorVariables("taskId", taskId);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                LogService.ErrorVariables("includeInputData", includeInputData);
                throw new RalreRaException(exc);
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }


        /// <summary>Finds background tasks based on filter</summary>
        /// <param name="modifiedSince">Date used to filter on GetBackgroundTasks, to get all tasks use the 01/01/1970</param>
        /// <param name="userFilter"><a href="HtmlDoc/Dalvovia.RalreRa.API.Schemas/Dalvovia.RalreRa.API25/Doc/UserFilter.html">UserFilter</a> Emum</param>
        /// <param name="xmlMetadataFilter">Filter, see <see cref="BorderControl.BackgroundTask.IshBackgroundTaskFilterFields.IshNode"/> for a list of fields that can be used for filtering</param>
        /// <param name="xmlRequestedMetadata">Metadata to be returned, see <see cref="IBackgroundTask.GetBackgroundTask"/></param>
        /// <returns>the <a href="HtmlDoc/Dalvovia.RalreRa.API.Schemas/Dalvovia.RalreRa.API25/Doc/IshBackgroundTaskDetails.html">IshBackgroundTaskDetails</a> list</returns>
        /// <exception cref="RalreRaException">On error</exception>
        public string Find(DateTime modifiedSince, UserFilter userFilter, string xmlMetadataFilter, string xmlRequestedMetadata)
        {
            // Unlike the other methods, the last MethodEnter argument here is false.
            var tt = LogService.MethodEnter(new[] { "userFilter", "xmlMetadataFilter", "xmlRequestedMetadata", "modifiedSince" }, new object[] { userFilter, xmlMetadataFilter, xmlRequestedMetadata, modifiedSince }, false);
            InitializeMethod();
            try
            {
                Schema.Validate(SchemaId.ISHBackgroundTaskFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                // Both XML inputs are validated before either field object is built, so a bad
                // filter fails before any query runs.
                Schema.Validate(SchemaId.ISHBackgroundTaskFilterFields, "xmlMetadataFilter", ref xmlMetadataFilter, true);
                BorderControl.BackgroundTask.IshBackgroundTaskFilterFields taskFilterFields = CreateTaskFilterFields(xmlMetadataFilter);
                BorderControl.BackgroundTask.IshBackgroundTaskRequestedFields taskFields = CreateTaskFields(xmlRequestedMetadata);

                // The API user filter is converted to the core enumeration at this border.
                string xmlTaskList = _backgroundTask.Find(modifiedSince, userFilter.ToCore(), taskFilterFields, taskFields).ToString();
                Schema.Validate(SchemaId.ISHBackgroundTasks, "xmlTaskList", xmlTaskList);
                return xmlTaskList;
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                LogService.ErrorVariables("userFilter", userFilter);
                LogService.ErrorVariables("xmlMetadataFilter", xmlMetadataFilter);
                LogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                LogService.ErrorVariables("modifiedSince", modifiedSince);
                throw new RalreRaException(exc);
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }


        /// <summary>Retrieves background task data objects</summary>
        /// <param name="ishDataRefs">List of IshDataRef references</param>
        /// <exception cref="RalreRaException">On error</exception>
        public string RetrieveDataObjectByIshDataRefs(IList<long> ishDataRefs)
        {
            var tt = LogService.MethodEnter(new[] { "ishDataRefs" }, new object[] { ishDataRefs }, false);
            InitializeMethod();
            try
            {
                // The references are turned into a unique long list, so duplicates collapse before
                // retrieval.
                UniqueLongList ishDataRefsLongList = StringParser.ParseLongList("ishDataRefs", ishDataRefs, false);

                string result = _backgroundTask.RetrieveDataObjectByIshDataRefs(ishDataRefsLongList).ToString();
                // The result is checked against the data-objects schema before it is returned.
                Schema.Validate(SchemaId.ISHBackgroundTaskDataObjects, "ishBackgroundTaskDataObjects", result);
                return result;
            }
            catch (Exception exc)
            {
                LogService.ErrorException(null, exc);
                LogService.ErrorVariables("ishDataRefs", ishDataRefs);
                throw new RalreRaException(exc);
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }

        /// <summary>Create a <see cref="BorderControl.BackgroundTask.IshBackgroundTaskRequestedFields"/> instance</summary>
        /// <param name="xmlIshFields">ishObjects <a href="HtmlDoc/Dalvovia.RalreRa.API.Schemas/Dalvovia.RalreRa.API25/Doc/IshBackgroundTask_IshRequestedMetadata.ishfields.html">IshBackgroundTask_IshRequestedMetadata.ishfields</a> list</param>
        /// <example>var taskFields = CreateTaskFields(xmlRequestedMetadata);</example>
        protected virtual BorderControl.BackgroundTask.IshBackgroundTaskRequestedFields CreateTaskFields(string xmlIshFields)
        {
            // Virtual so a subclass or test can supply its own field object without parsing XML.
            return new BorderControl.BackgroundTask.IshBackgroundTaskRequestedFields(xmlIshFields);
        }

        /// <summary>Create a <see cref="BorderControl.BackgroundTask.IshBackgroundTaskFilterFields"/> instance</summary>
        /// <param name="xmlMetadataFilter">ishObjects <a href="HtmlDoc/Dalvovia.RalreRa.API.Schemas/Dalvovia.RalreRa.API25/Doc/IshBackgroundTask_IshFilterMetadata.ishfields.html">IshBackgroundTask_IshFilterMetadata.ishfields</a> list, see <see cref="BorderControl.BackgroundTask.IshBackgroundTaskFilterFields.IshNode"/> for a list of fields that can be used for filtering</param>
        /// <example>BorderControl.BackgroundTask.IshBackgroundTaskFilterFields taskFilterFields = CreateTaskFilterFields(xmlMetadataFilter);</example>
        protected virtual BorderControl.BackgroundTask.IshBackgroundTaskFilterFields CreateTaskFilterFields(string xmlMetadataFilter)
        {
            return new BorderControl.BackgroundTask.IshBackgroundTaskFilterFields(xmlMetadataFilter);
        }
    }
}
