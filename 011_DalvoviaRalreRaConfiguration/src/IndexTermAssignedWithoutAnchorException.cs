/*
 * Defines the internal ConfigurationException for an index term that was assigned with no anchor.
 * The resource id and English description are the same in both constructors.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Index term assigned without an anchor.
    /// </summary>
    internal class IndexTermAssignedWithoutAnchorException : ConfigurationException
    {
        public IndexTermAssignedWithoutAnchorException()
            : base(ExceptionConstants.ResourceIds.IndexTermAssignedWithoutAnchor)
        {
            BaseDescription = "Index term assigned without an anchor.";
        }

        /// <summary>
        /// Keeps the cause of the failure. Change this text together with the one above.
        /// </summary>
        public IndexTermAssignedWithoutAnchorException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.IndexTermAssignedWithoutAnchor, innerException)
        {
            BaseDescription = "Index term assigned without an anchor.";
        }
    }
}
