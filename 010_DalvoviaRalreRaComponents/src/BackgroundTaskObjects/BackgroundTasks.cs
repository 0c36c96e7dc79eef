using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.BackgroundTask.Selector;

namespace Dalvovia.RalreRa.Components.BackgroundTaskObjects
{
    /// <summary>
    /// Class for the background tasks in dictionaries to have the BackgroundTask and
    /// BackgroundTaskHistory.
    /// Main usage for filtering, in this way all objects are already resides in memory
    /// to return visual.
    /// </summary>
    public class BackgroundTasks
    {
        /// <summary>
        /// A dictionary holding the BackgroundTask and the taskId as dictionary pair
        /// </summary>
        public Dictionary<Int64, BackgroundTask> TaskList { get; }

        /// <summary>
        /// A dictionary holding the BackgroundTaskHistory and the historyId as dictionary pair
        /// </summary>
        public Dictionary<Int64, BackgroundTaskHistoryObject> TaskHistoryList { get; }

        /// <summary>
        /// Default empty constructor to create a new instance
        /// </summary>
        public BackgroundTasks()
        {
            TaskList = new Dictionary<long, BackgroundTask>();
            TaskHistoryList = new Dictionary<long, BackgroundTaskHistoryObject>();
        }

        /// <summary>
        /// Class to take a database return and place the result set
        /// into the dictionary with the objects
        /// </summary>
        /// <param name="resultSet">The result set from the opertion</param>
        public void Add(BackgroundTaskFilterResultSet resultSet)
        {
            // The result set can hold one row per task and history pair, so the same task
            // identifier can appear many times; each task is built only once.
            foreach (BackgroundTaskFilterResultSetEntry resultEntry in resultSet)
            {
                if (!TaskList.TryGetValue(resultEntry.TaskId, out BackgroundTask backgroundTask))
                {
                    backgroundTask = new BackgroundTask(resultEntry);
                    TaskList.Add(resultEntry.TaskId, backgroundTask);
                }

                // History rows are collected only when the history level was requested and the row
                // actually has a history identifier; otherwise only the task is kept.
                if (resultEntry.RequestedLevel == ISHBackgroundTaskLevel.History)
                {
                    if (resultEntry.HistoryId.HasValue)
                    {
                        // Duplicate history identifiers are ignored, so the first row seen wins.
                        if (!TaskHistoryList.TryGetValue(resultEntry.HistoryId.Value, out BackgroundTaskHistoryObject backgroundTaskHistoryObject))
                        {
                            BackgroundTaskHistory backgroundTaskHistory = new BackgroundTaskHistory(resultEntry);
                            backgroundTaskHistoryObject =
                                new BackgroundTaskHistoryObject(backgroundTask, backgroundTaskHistory);
                            TaskHistoryList.Add(resultEntry.HistoryId.Value, backgroundTaskHistoryObject);
                        }
                    }
                }
            }
        }
    }
}
