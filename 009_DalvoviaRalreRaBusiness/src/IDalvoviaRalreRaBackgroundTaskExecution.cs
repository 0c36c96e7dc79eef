/*
 * Contract to run one background task event synchronously, returning an int and an error message.
 */
using Dalvovia.RalreRa.Core;
using System.IO;

namespace Dalvovia.RalreRa.Business
{
    public interface IDalvoviaRalreRaBackgroundTaskExecution
    {
        int ExecuteSynchronously(string authenticationContext, string eventType, Stream inputDataStream, long progressId, out string errorMessage);
    }
}
