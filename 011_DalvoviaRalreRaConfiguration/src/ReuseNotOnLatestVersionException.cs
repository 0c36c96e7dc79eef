using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Element reuse may only be started from the latest version of a library topic.
    /// </summary>
    internal class ReuseNotOnLatestVersionException : ConfigurationException
    {
        /// <summary>
        /// No parameters; neither the topic nor its versions are named.
        /// </summary>
        public ReuseNotOnLatestVersionException()
            : base(ExceptionConstants.ResourceIds.ReuseNotOnLatestVersion)
        {
            BaseDescription = "Element reuse may only be started from the latest version of a library topic.";
        }

        /// <summary>
        /// Same fixed text with the cause kept as inner exception.
        /// </summary>
        public ReuseNotOnLatestVersionException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.ReuseNotOnLatestVersion, innerException)
        {
            BaseDescription = "Element reuse may only be started from the latest version of a library topic.";
        }
    }
}
