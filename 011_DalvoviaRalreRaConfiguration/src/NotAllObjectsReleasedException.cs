using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Not all objects are released in the source language(s) or in the required resolution.
    /// </summary>
    internal class NotAllObjectsReleasedException : ConfigurationException
    {
        /// <summary>
        /// No parameters; the message covers both the source language and the resolution case
        /// without saying which failed.
        /// </summary>
        public NotAllObjectsReleasedException()
            : base(ExceptionConstants.ResourceIds.NotAllObjectsReleased)
        {
            BaseDescription = "Not all objects are released in the source language(s) or in the required resolution.";
        }

        /// <summary>
        /// Same fixed text with the cause kept as inner exception.
        /// </summary>
        public NotAllObjectsReleasedException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.NotAllObjectsReleased, innerException)
        {
            BaseDescription = "Not all objects are released in the source language(s) or in the required resolution.";
        }
    }
}
