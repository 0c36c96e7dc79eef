/*
 * Describes an unexpected failure in the plug-in host, with one quoted reason value. Both
 * constructors set the same template. The overload with an inner exception also hands that
 * exception to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// An unexpected system failure occurred in the plug-in host system. "{reason}"
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class PluginHostFailureException : DalvoviaException
    {
        public PluginHostFailureException(string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginHostFailure)
        {
            BaseDescription = @"An unexpected system failure occurred in the plug-in host system. ""{reason}""";
            // Reason is the only key here, matching the single {reason} token in the template.
            SetParameter("reason", reasonParameter);
        }
        public PluginHostFailureException(Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginHostFailure, innerException)
        {
            BaseDescription = @"An unexpected system failure occurred in the plug-in host system. ""{reason}""";
            SetParameter("reason", reasonParameter);
        }
    }
}
