using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Revoking read access is not allowed: One or more subfolders have granted read access to this user group. Please revoke the read access on the subfolders first.
    /// </summary>
    internal class SecurityRuleViolatedInSubFoldersException : ConfigurationException
    {
        /// <summary>
        /// The text tells the user to revoke read access on subfolders before the parent; the group
        /// and folders are not named.
        /// </summary>
        public SecurityRuleViolatedInSubFoldersException()
            : base(ExceptionConstants.ResourceIds.SecurityRuleViolatedInSubFolders)
        {
            BaseDescription = "Revoking read access is not allowed: One or more subfolders have granted read access to this user group. Please revoke the read access on the subfolders first.";
        }

        /// <summary>
        /// Same fixed text with the cause kept as inner exception.
        /// </summary>
        public SecurityRuleViolatedInSubFoldersException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.SecurityRuleViolatedInSubFolders, innerException)
        {
            BaseDescription = "Revoking read access is not allowed: One or more subfolders have granted read access to this user group. Please revoke the read access on the subfolders first.";
        }
    }
}
