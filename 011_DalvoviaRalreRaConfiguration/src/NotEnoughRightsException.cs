/*
 * Defines the internal ConfigurationException for a user who lacks the rights to start the
 * application. It uses a fixed message with no parameters.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// You do not have enough rights to start the application.
    /// </summary>
    internal class NotEnoughRightsException : ConfigurationException
    {
        public NotEnoughRightsException()
            : base(ExceptionConstants.ResourceIds.NotEnoughRights)
        {
            BaseDescription = "You do not have enough rights to start the application.";
        }

        /// <summary>
        /// Overload with an inner exception. The description is repeated and must stay in step.
        /// </summary>
        public NotEnoughRightsException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.NotEnoughRights, innerException)
        {
            BaseDescription = "You do not have enough rights to start the application.";
        }
    }
}
