/*
 * Describes an error raised while a background task handler is disposed, keyed by event type and
 * the handler's reported reason. Both constructors set one template and two named values. The
 * overload with an inner exception hands that cause to the base along with the resource id.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The background task handler "{eventType}" returned the following error while disposing: "{reason}"
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class BackgroundTaskHandlerDisposalFailureException : DalvoviaException
    {
        public BackgroundTaskHandlerDisposalFailureException(string eventTypeParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.BackgroundTaskHandlerDisposalFailure)
        {
            BaseDescription = @"The background task handler ""{eventType}"" returned the following error while disposing: ""{reason}""";
            // The keys eventType and reason match the tokens in the template, including their
            // case.
            SetParameter("eventType", eventTypeParameter);
            SetParameter("reason", reasonParameter);
        }
        public BackgroundTaskHandlerDisposalFailureException(Exception innerException, string eventTypeParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.BackgroundTaskHandlerDisposalFailure, innerException)
        {
            BaseDescription = @"The background task handler ""{eventType}"" returned the following error while disposing: ""{reason}""";
            SetParameter("eventType", eventTypeParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
