/*
 * Reports a background task that ran past its time limit, with the task id, event type, the limit,
 * and the user, progress, attempt and history ids as text. Both constructors store one template
 * and seven keys. The second also passes a causing exception to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The execution of background task {taskid} with "{eventType}" timed out after {timeOut} minutes [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class TaskExecutionTimeOutException : DalvoviaException
    {
        public TaskExecutionTimeOutException(string taskidParameter, string eventTypeParameter, string timeOutParameter, string userIdParameter, string progressIdParameter, string attemptParameter, string historyIdParameter) : base(ExceptionConstants.ResourceIds.TaskExecutionTimeOut)
        {
            // The template puts the word minutes after the timeout value, so the caller passes a
            // count in minutes, for example "30".
            BaseDescription = @"The execution of background task {taskid} with ""{eventType}"" timed out after {timeOut} minutes [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]";
            SetParameter("taskid", taskidParameter);
            SetParameter("eventType", eventTypeParameter);
            // The key is timeOut with an upper-case O, matching the {timeOut} token; the other
            // keys follow the same tag layout as the stopped-task error.
            SetParameter("timeOut", timeOutParameter);
            SetParameter("userId", userIdParameter);
            SetParameter("progressId", progressIdParameter);
            SetParameter("attempt", attemptParameter);
            SetParameter("historyId", historyIdParameter);
        }
        /// <summary>
        /// The parameter order puts timeOut third, between event type and user id, and the keys
        /// below keep that order.
        /// </summary>
        public TaskExecutionTimeOutException(Exception innerException, string taskidParameter, string eventTypeParameter, string timeOutParameter, string userIdParameter, string progressIdParameter, string attemptParameter, string historyIdParameter) : base(ExceptionConstants.ResourceIds.TaskExecutionTimeOut, innerException)
        {
            BaseDescription = @"The execution of background task {taskid} with ""{eventType}"" timed out after {timeOut} minutes [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]";
            SetParameter("taskid", taskidParameter);
            SetParameter("eventType", eventTypeParameter);
            SetParameter("timeOut", timeOutParameter);
            SetParameter("userId", userIdParameter);
            SetParameter("progressId", progressIdParameter);
            SetParameter("attempt", attemptParameter);
            SetParameter("historyId", historyIdParameter);
        }
    }
}
