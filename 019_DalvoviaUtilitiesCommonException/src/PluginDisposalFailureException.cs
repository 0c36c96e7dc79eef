/*
 * Reports an error that a plug-in returned while being disposed, with the plug-in name and the
 * reason. Both constructors set the same template and keys. The overload with an inner exception
 * hands that cause to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The plug-in "{pluginname}" returned the following error while disposing: "{reason}"
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class PluginDisposalFailureException : DalvoviaException
    {
        public PluginDisposalFailureException(string pluginnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginDisposalFailure)
        {
            BaseDescription = @"The plug-in ""{pluginname}"" returned the following error while disposing: ""{reason}""";
            // The key pluginname is one lower-case word, unlike name in the external-system
            // errors, and must match {pluginname}.
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("reason", reasonParameter);
        }
        public PluginDisposalFailureException(Exception innerException, string pluginnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginDisposalFailure, innerException)
        {
            BaseDescription = @"The plug-in ""{pluginname}"" returned the following error while disposing: ""{reason}""";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
