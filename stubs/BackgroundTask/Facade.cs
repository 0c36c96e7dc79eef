// Stand-in for the background-task service, a separate program that is not part of this code. It
// lets Business run the event types configured to run synchronously: it reads the input and
// answers 0 (success) with no error message. It runs no task.
using System.IO;
using Dalvovia.RalreRa.Business;

namespace Dalvovia.RalreRa.BackgroundTask
{
    /// <summary>
    /// The type that Business creates from the loaded assembly.
    /// </summary>
    public class Facade : IDalvoviaRalreRaBackgroundTaskExecution
    {
        public int ExecuteSynchronously(string authenticationContext, string eventType, Stream inputDataStream, long progressId, out string errorMessage)
        {
            inputDataStream?.CopyTo(Stream.Null);
            errorMessage = null;
            return 0;
        }
    }
}
