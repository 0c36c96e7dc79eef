/*
 * Contract for creating background tasks, reading one or finding many, and loading their data
 * objects by reference.
 */
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.BackgroundTask;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using System;
using System.IO;

namespace Dalvovia.RalreRa.Business.Interfaces
{
    public interface IBackgroundTask : IBusinessClass
    {
        /// <summary>
        /// progressId is passed by ref, so the implementation can read and replace it; startAfter
        /// defaults to null.
        /// </summary>
        long CreateBackgroundTask(IshLovValue eventType, Stream inputData, ref long progressId, string hashId, DateTime? startAfter = null);

        /// <summary>
        /// inputData is an out parameter, so it is assigned on every normal return, whatever
        /// includeInputData says.
        /// </summary>
        IshBackgroundTasks GetBackgroundTask(long taskId, IshBackgroundTaskRequestedFields requestedMetadata, bool includeInputData, out MemoryStream inputData);

        IshBackgroundTasks Find(DateTime modifiedSince, UserFilter userFilter, IshBackgroundTaskFilterFields metadataFilter, IshBackgroundTaskRequestedFields requestedMetadata);

        IshBackgroundTaskDataObjects RetrieveDataObjectByIshDataRefs(UniqueLongList ishDataRefs);
    }
}
