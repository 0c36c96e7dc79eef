using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// You cannot move the object: the target folder security settings are conflicting with the ones of the source folder.
    /// </summary>
    internal class SecurityRuleViolatedInTargetFolderException : ConfigurationException
    {
        /// <summary>
        /// No parameters; neither the source nor the target folder is named.
        /// </summary>
        public SecurityRuleViolatedInTargetFolderException()
            : base(ExceptionConstants.ResourceIds.SecurityRuleViolatedInTargetFolder)
        {
            BaseDescription = "You cannot move the object: the target folder security settings are conflicting with the ones of the source folder.";
        }

        /// <summary>
        /// Same fixed text with the cause kept as inner exception.
        /// </summary>
        public SecurityRuleViolatedInTargetFolderException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.SecurityRuleViolatedInTargetFolder, innerException)
        {
            BaseDescription = "You cannot move the object: the target folder security settings are conflicting with the ones of the source folder.";
        }
    }
}
