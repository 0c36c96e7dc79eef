/*
 * Represents an action refused for lack of privileges, with a free-text reason. Both constructors
 * store one template. The overload with an inner exception also hands that exception to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// You do not have enough privileges for this action. {reason}
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class NotEnoughPrivilegesException : DalvoviaException
    {
        public NotEnoughPrivilegesException(string reasonParameter) : base(ExceptionConstants.ResourceIds.NotEnoughPrivileges)
        {
            BaseDescription = @"You do not have enough privileges for this action. {reason}";
            // The reason follows the fixed sentence unquoted, and reason is the only key.
            SetParameter("reason", reasonParameter);
        }
        public NotEnoughPrivilegesException(Exception innerException, string reasonParameter) : base(ExceptionConstants.ResourceIds.NotEnoughPrivileges, innerException)
        {
            BaseDescription = @"You do not have enough privileges for this action. {reason}";
            SetParameter("reason", reasonParameter);
        }
    }
}
