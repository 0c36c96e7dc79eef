using System;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Components.Settings.BackgroundTask
{
    /// <summary>
    /// Conversions of the background task settings.
    /// </summary>
    public static class Enumerations
    {
        /// <summary>
        /// Reads the isolation level attribute of a handler; a missing attribute means None. The name is
        /// compared without case, so "process" and "Process" both give Process. Any other text is logged
        /// and throws.
        /// </summary>
        public static BackgroundTaskIsolationLevel ToBackgroundTaskIsolationLevel(string value, string attributeName, ILogService logService, string eventType)
        {
            if (string.IsNullOrEmpty(value))
            {
                return BackgroundTaskIsolationLevel.None;
            }
            BackgroundTaskIsolationLevel isolationLevel;
            if (!Enum.TryParse(value, true, out isolationLevel) || !Enum.IsDefined(typeof(BackgroundTaskIsolationLevel), isolationLevel))
            {
                var exception = new ConfigurationRequiredParameterValueNotCorrectException(attributeName, value, $"The value '{value}' is not a valid isolation level");
                logService.ErrorException($"Getting the isolation level for handler \"{eventType}\" failed", exception);
                throw exception;
            }
            return isolationLevel;
        }
    }
}
