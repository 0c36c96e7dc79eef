using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Granting read access to user groups that have no read access on the parent folder is not allowed. The read access on the subfolder must be the same or stronger than the read access on the parent folder.
    /// </summary>
    internal class SecurityRuleViolatedInParentFolderException : ConfigurationException
    {
        /// <summary>
        /// The text says a subfolder's read access must be equal to or stronger than its parent's;
        /// no folders or groups are named.
        /// </summary>
        public SecurityRuleViolatedInParentFolderException()
            : base(ExceptionConstants.ResourceIds.SecurityRuleViolatedInParentFolder)
        {
            BaseDescription = "Granting read access to user groups that have no read access on the parent folder is not allowed. The read access on the subfolder must be the same or stronger than the read access on the parent folder.";
        }

        /// <summary>
        /// Same fixed text with the cause kept as inner exception.
        /// </summary>
        public SecurityRuleViolatedInParentFolderException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.SecurityRuleViolatedInParentFolder, innerException)
        {
            BaseDescription = "Granting read access to user groups that have no read access on the parent folder is not allowed. The read access on the subfolder must be the same or stronger than the read access on the parent folder.";
        }
    }
}
