using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// You do not have enough rights to start the application.
    /// </summary>
    internal class NotEnoughRightsException : ConfigurationException
    {
        /// <summary>
        /// No parameters; the missing rights are not named in the message.
        /// </summary>
        public NotEnoughRightsException()
            : base(ExceptionConstants.ResourceIds.NotEnoughRightsExceptionid)
        {
            BaseDescription = "You do not have enough rights to start the application.";
        }

        /// <summary>
        /// Same fixed text with the cause kept as inner exception.
        /// </summary>
        public NotEnoughRightsException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.NotEnoughRightsExceptionid, innerException)
        {
            BaseDescription = "You do not have enough rights to start the application.";
        }
    }
}
