/*
 * Declares API25 background task operations: create a task with its input as a stream, read a task
 * back with optional input data, and search tasks by modification time, user and XML filters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 BackgroundTask service that the factory hands out.
    /// </summary>
    public interface IBackgroundTask25 : IBaseAPI25
    {
        /// <summary>
        /// progressId is passed by ref so the call can write a value back; startAfter is null when
        /// omitted.
        /// </summary>
        long CreateBackgroundTask(string eventType, Stream inputData, ref long progressId, string hashId, DateTime? startAfter = null);
        void GetBackgroundTask(long taskId, string xmlRequestedMetadata, bool includeInputData, out string xmlTaskList, out MemoryStream inputData);
        string GetBackgroundTask(long taskId, string xmlRequestedMetadata, bool includeInputData, out MemoryStream inputData);
        string Find(DateTime modifiedSince, UserFilter userFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        string RetrieveDataObjectByIshDataRefs(IList<long> ishDataRefs);
    }
}
