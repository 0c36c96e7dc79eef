/*
 * Defines the internal ConfigurationException for a refusal to create a branch on a version. It
 * uses a fixed message and no parameters.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// You are not allowed to create a branch on this version.
    /// </summary>
    internal class NoBranchingAllowedException : ConfigurationException
    {
        public NoBranchingAllowedException()
            : base(ExceptionConstants.ResourceIds.NoBranchingAllowed)
        {
            BaseDescription = "You are not allowed to create a branch on this version.";
        }

        /// <summary>
        /// Wraps a cause. Keep this description the same as the one above.
        /// </summary>
        public NoBranchingAllowedException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.NoBranchingAllowed, innerException)
        {
            BaseDescription = "You are not allowed to create a branch on this version.";
        }
    }
}
