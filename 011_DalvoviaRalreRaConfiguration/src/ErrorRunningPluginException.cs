/*
 * Defines the internal ConfigurationException used when a plug-in reports an error. It carries the
 * plug-in name and the plug-in's own error text as the named parameters "pluginname" and "reason".
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The plug-in "{0}" returned the following error: "{1}"
    /// </summary>
    internal class ErrorRunningPluginException : ConfigurationException
    {
        public ErrorRunningPluginException(string pluginnameParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.ErrorRunningPlugin)
        {
            // {pluginname} and {reason} line up with the keys set just below. The reason sits
            // inside escaped quotes, so it is shown quoted after the plug-in name.
            BaseDescription = "The plug-in \"{pluginname}\" returned the following error: \"{reason}\"";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("reason", reasonParameter);

        }

        /// <summary>
        /// Takes the causing exception first, then the plug-in name and reason, and sets the same
        /// two parameters.
        /// </summary>
        public ErrorRunningPluginException(Exception innerException, string pluginnameParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.ErrorRunningPlugin, innerException)
        {
            BaseDescription = "The plug-in \"{pluginname}\" returned the following error: \"{reason}\"";
            SetParameter("pluginname", pluginnameParameter);
            SetParameter("reason", reasonParameter);

        }
    }
}
