/*
 * Defines the internal ConfigurationException for an attempt to set a system field. The message
 * does not name the field.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Unable to set a system field.
    /// </summary>
    internal class SystemFieldCannotBeSetException : ConfigurationException
    {
        public SystemFieldCannotBeSetException()
            : base(ExceptionConstants.ResourceIds.SystemFieldCannotBeSet)
        {
            BaseDescription = "Unable to set a system field.";
        }

        /// <summary>
        /// Takes a causing exception. The description is repeated and must be changed in both
        /// places.
        /// </summary>
        public SystemFieldCannotBeSetException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.SystemFieldCannotBeSet, innerException)
        {
            BaseDescription = "Unable to set a system field.";
        }
    }
}
