namespace Dalvovia.RalreRa.Components.BackgroundTaskObjects
{
    /// <summary>
    /// The class holding the background task and its history
    /// </summary>
    public class BackgroundTaskHistoryObject
    {
        /// <summary>
        /// The background task
        /// </summary>
        public BackgroundTask BackgroundTask { get; }

        /// <summary>
        /// The background task history
        /// </summary>
        public BackgroundTaskHistory BackgroundTaskHistory { get; }

        /// <summary>
        /// The constructor for the background task and its history
        /// </summary>
        /// <param name="backgroundTask">The background task</param>
        /// <param name="backgroundTaskHistory">The background task history</param>
        public BackgroundTaskHistoryObject(BackgroundTask backgroundTask, BackgroundTaskHistory backgroundTaskHistory)
        {
            // Several history objects can share the same BackgroundTask instance, because
            // BackgroundTasks.Add reuses tasks by identifier.
            this.BackgroundTask = backgroundTask;
            this.BackgroundTaskHistory = backgroundTaskHistory;
        }
    }
}
