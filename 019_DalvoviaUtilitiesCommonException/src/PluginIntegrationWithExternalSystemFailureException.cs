/*
 * Reports an error that a named component received from an external system, with the name and the
 * error details as named values. Both constructors set the same template. The second also forwards
 * a causing exception to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// "{name}" received an error from the external system. Error details: "{reason}"
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class PluginIntegrationWithExternalSystemFailureException : DalvoviaException
    {
        public PluginIntegrationWithExternalSystemFailureException(string nameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginIntegrationWithExternalSystemFailure)
        {
            BaseDescription = @"""{name}"" received an error from the external system. Error details: ""{reason}""";
            // The keys name and reason match the two quoted tokens; the template puts the name
            // first and the details last.
            SetParameter("name", nameParameter);
            SetParameter("reason", reasonParameter);
        }
        public PluginIntegrationWithExternalSystemFailureException(Exception innerException, string nameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginIntegrationWithExternalSystemFailure, innerException)
        {
            BaseDescription = @"""{name}"" received an error from the external system. Error details: ""{reason}""";
            SetParameter("name", nameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
