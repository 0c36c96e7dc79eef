/*
 * Defines the internal ConfigurationException for a security setting that leaves an object's owner
 * without read access. It has no parameters.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Owner should have read access on the object.
    /// </summary>
    internal class SecurityRuleViolatedOnOwnerAccessException : ConfigurationException
    {
        public SecurityRuleViolatedOnOwnerAccessException()
            : base(ExceptionConstants.ResourceIds.SecurityRuleViolatedOnOwnerAccess)
        {
            BaseDescription = "Owner should have read access on the object.";
        }

        /// <summary>
        /// Wraps a cause with the same resource id and the same description.
        /// </summary>
        public SecurityRuleViolatedOnOwnerAccessException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.SecurityRuleViolatedOnOwnerAccess, innerException)
        {
            BaseDescription = "Owner should have read access on the object.";
        }
    }
}
