namespace Dalvovia.RalreRa.Plugins.SDK.Publish.PostProcess
{
    /// <summary>
    /// A queued task, request to run an event with the given type and inputdata,
    /// after postprocessing plugins have completed.
    /// </summary>
    public class FinishDeployingBackgroundTask
    {
        /// <summary>
        /// Both values are stored as given, with no null or format check. EventType selects the
        /// background handler to run and InputData is handed to it.
        /// </summary>
        public FinishDeployingBackgroundTask(string eventType, string inputData) : base()
        {
            this.EventType = eventType;
            this.InputData = inputData;
        }

        public string EventType { get; private set; }

        /// <summary>
        /// Both setters are private, so a request keeps its values once constructed.
        /// </summary>
        public string InputData { get; private set; }
    }
}
