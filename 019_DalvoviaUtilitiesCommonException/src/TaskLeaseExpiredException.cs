/*
 * Describes a background task whose lease period ran out, with the task id, event type, lease
 * length, and the user, progress, attempt and history ids as text. Both constructors set the same
 * template and seven keys. The overload with an inner exception also forwards that cause to the
 * base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The lease period for background task {taskid} with "{eventType}" has expired after {leaseTimeout} minutes [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class TaskLeaseExpiredException : DalvoviaException
    {
        public TaskLeaseExpiredException(string taskidParameter, string eventTypeParameter, string leaseTimeoutParameter, string userIdParameter, string progressIdParameter, string attemptParameter, string historyIdParameter) : base(ExceptionConstants.ResourceIds.TaskLeaseExpired)
        {
            // The {taskid} token appears twice in the template, in the sentence and after tid:,
            // but a single key covers it.
            BaseDescription = @"The lease period for background task {taskid} with ""{eventType}"" has expired after {leaseTimeout} minutes [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]";
            SetParameter("taskid", taskidParameter);
            SetParameter("eventType", eventTypeParameter);
            // The template puts minutes after the lease length, so a value such as "15" is read as
            // fifteen minutes.
            SetParameter("leaseTimeout", leaseTimeoutParameter);
            SetParameter("userId", userIdParameter);
            SetParameter("progressId", progressIdParameter);
            SetParameter("attempt", attemptParameter);
            SetParameter("historyId", historyIdParameter);
        }
        /// <summary>
        /// The argument order matches the time-out error, with leaseTimeout in third place; keep
        /// both constructors in step.
        /// </summary>
        public TaskLeaseExpiredException(Exception innerException, string taskidParameter, string eventTypeParameter, string leaseTimeoutParameter, string userIdParameter, string progressIdParameter, string attemptParameter, string historyIdParameter) : base(ExceptionConstants.ResourceIds.TaskLeaseExpired, innerException)
        {
            BaseDescription = @"The lease period for background task {taskid} with ""{eventType}"" has expired after {leaseTimeout} minutes [tid:{taskid} u:{userId} p:{progressId} a:{attempt} hid:{historyId}]";
            SetParameter("taskid", taskidParameter);
            SetParameter("eventType", eventTypeParameter);
            SetParameter("leaseTimeout", leaseTimeoutParameter);
            SetParameter("userId", userIdParameter);
            SetParameter("progressId", progressIdParameter);
            SetParameter("attempt", attemptParameter);
            SetParameter("historyId", historyIdParameter);
        }
    }
}
