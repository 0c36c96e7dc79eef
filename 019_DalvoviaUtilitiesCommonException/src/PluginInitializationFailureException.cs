/*
 * Represents a plug-in that failed to start, with a single quoted reason. Both constructors store
 * the same template and key. The second also passes a causing exception to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Plug-in initialization failed. "{reason}"
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class PluginInitializationFailureException : DalvoviaException
    {
        public PluginInitializationFailureException(string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginInitializationFailure)
        {
            BaseDescription = @"Plug-in initialization failed. ""{reason}""";
            SetParameter("reason", reasonParameter);
        }
        /// <summary>
        /// Any change to the wording must be made here and in the constructor above.
        /// </summary>
        public PluginInitializationFailureException(Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.PluginInitializationFailure, innerException)
        {
            BaseDescription = @"Plug-in initialization failed. ""{reason}""";
            SetParameter("reason", reasonParameter);
        }
    }
}
