/*
 * Defines the internal ConfigurationException for a Baseline that refers to objects missing from
 * the database. The message does not list which objects are missing.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Not all objects used in the Baseline exist in the database.
    /// </summary>
    internal class NotAllObjectsExistException : ConfigurationException
    {
        public NotAllObjectsExistException()
            : base(ExceptionConstants.ResourceIds.NotAllObjectsExist)
        {
            BaseDescription = "Not all objects used in the Baseline exist in the database.";
        }

        /// <summary>
        /// Keeps the cause. Any change to the wording must be made in both constructors.
        /// </summary>
        public NotAllObjectsExistException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.NotAllObjectsExist, innerException)
        {
            BaseDescription = "Not all objects used in the Baseline exist in the database.";
        }
    }
}
