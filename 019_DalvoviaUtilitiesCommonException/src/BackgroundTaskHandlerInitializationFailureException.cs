/*
 * Represents a background task handler that failed to start, with a single reason value. Either
 * constructor stores the same template, with the reason in quotes. The second also forwards the
 * causing exception to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Background task handler initialization failed. "{reason}"
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class BackgroundTaskHandlerInitializationFailureException : DalvoviaException
    {
        public BackgroundTaskHandlerInitializationFailureException(string reasonParameter) : base(ExceptionConstants.ResourceIds.BackgroundTaskHandlerInitializationFailure)
        {
            BaseDescription = @"Background task handler initialization failed. ""{reason}""";
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Matches the first constructor exactly, so any change to the template or key belongs in
        /// both.
        /// </summary>
        public BackgroundTaskHandlerInitializationFailureException(Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.BackgroundTaskHandlerInitializationFailure, innerException)
        {
            BaseDescription = @"Background task handler initialization failed. ""{reason}""";
            SetParameter("reason", reasonParameter);
        }
    }
}
