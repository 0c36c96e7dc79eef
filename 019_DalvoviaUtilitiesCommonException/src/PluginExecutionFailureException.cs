/*
 * Represents an error returned by a plug-in during execution, with its name and the reason as
 * named values. Both constructors set one template. The second also forwards a causing exception
 * to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The plug-in "{pluginname}" returned the following error: "{reason}"
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class PluginExecutionFailureException : DalvoviaException
    {
        public PluginExecutionFailureException(string pluginnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginExecutionFailure)
        {
            BaseDescription = @"The plug-in ""{pluginname}"" returned the following error: ""{reason}""";
            // The keys pluginname and reason match the quoted tokens in the template; both values
            // are strings supplied by the caller.
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("reason", reasonParameter);
        }
        public PluginExecutionFailureException(Exception innerException, string pluginnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginExecutionFailure, innerException)
        {
            BaseDescription = @"The plug-in ""{pluginname}"" returned the following error: ""{reason}""";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
