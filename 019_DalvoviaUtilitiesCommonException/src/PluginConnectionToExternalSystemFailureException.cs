/*
 * Describes a plug-in that could not reach an external system, with its name and the error reason
 * as named values. Both constructors set the same template. The second also forwards the causing
 * exception to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// "{name}" could not connect to the external system due to the following error: "{reason}"
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class PluginConnectionToExternalSystemFailureException : DalvoviaException
    {
        public PluginConnectionToExternalSystemFailureException(string nameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginConnectionToExternalSystemFailure)
        {
            // The template opens with the quoted {name} token and closes with the quoted {reason}
            // token.
            BaseDescription = @"""{name}"" could not connect to the external system due to the following error: ""{reason}""";
            SetParameter("name", nameParameter);
            SetParameter("reason", reasonParameter);
        }
        public PluginConnectionToExternalSystemFailureException(Exception innerException, string nameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginConnectionToExternalSystemFailure, innerException)
        {
            BaseDescription = @"""{name}"" could not connect to the external system due to the following error: ""{reason}""";
            // Uses the same two keys as the first constructor.
            SetParameter("name", nameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
