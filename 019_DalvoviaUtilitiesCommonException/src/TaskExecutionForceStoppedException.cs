/*
 * Describes a background task whose execution was stopped, with the task id, event type, user id,
 * progress id, attempt and history id as text. Both constructors set the same template and six
 * keys. The overload with an inner exception also forwards that cause to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The execution of background task {taskid} with "{eventType}" was stopped [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class TaskExecutionForceStoppedException : DalvoviaException
    {
        public TaskExecutionForceStoppedException(string taskidParameter, string eventTypeParameter, string userIdParameter, string progressIdParameter, string attemptParameter, string historyIdParameter) : base(ExceptionConstants.ResourceIds.TaskExecutionForceStopped)
        {
            // The {taskid} token appears twice, once in the sentence and once after tid: in the
            // bracket, yet its key is set only once.
            BaseDescription = @"The execution of background task {taskid} with ""{eventType}"" was stopped [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]";
            SetParameter("taskid", taskidParameter);
            SetParameter("eventType", eventTypeParameter);
            // The user, progress, attempt and history keys match the bracketed tags u:, p:, a: and
            // hid: in that order.
            SetParameter("userId", userIdParameter);
            SetParameter("progressId", progressIdParameter);
            SetParameter("attempt", attemptParameter);
            SetParameter("historyId", historyIdParameter);
        }
        /// <summary>
        /// Keep the keys and template identical to the first constructor.
        /// </summary>
        public TaskExecutionForceStoppedException(Exception innerException, string taskidParameter, string eventTypeParameter, string userIdParameter, string progressIdParameter, string attemptParameter, string historyIdParameter) : base(ExceptionConstants.ResourceIds.TaskExecutionForceStopped, innerException)
        {
            BaseDescription = @"The execution of background task {taskid} with ""{eventType}"" was stopped [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]";
            SetParameter("taskid", taskidParameter);
            SetParameter("eventType", eventTypeParameter);
            SetParameter("userId", userIdParameter);
            SetParameter("progressId", progressIdParameter);
            SetParameter("attempt", attemptParameter);
            SetParameter("historyId", historyIdParameter);
        }
    }
}
