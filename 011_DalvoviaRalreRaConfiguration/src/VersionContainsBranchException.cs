/*
 * Defines the internal ConfigurationException for a version that cannot be deleted while it still
 * has branches. It has a fixed message and no parameters.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The version cannot be deleted because it still contains branches.
    /// </summary>
    internal class VersionContainsBranchException : ConfigurationException
    {
        public VersionContainsBranchException()
            : base(ExceptionConstants.ResourceIds.VersionContainsBranch)
        {
            BaseDescription = "The version cannot be deleted because it still contains branches.";
        }

        /// <summary>
        /// Wraps the cause. The resource id and text must match the parameterless constructor.
        /// </summary>
        public VersionContainsBranchException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.VersionContainsBranch, innerException)
        {
            BaseDescription = "The version cannot be deleted because it still contains branches.";
        }
    }
}
