/*
 * Reports that the current user may not perform an action, with the user name and a reason as
 * named values. Both constructors set the same template. The overload with an inner exception
 * forwards it to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The current user {username} cannot perform this action. {reason}
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class InvalidUserForActionException : DalvoviaException
    {
        public InvalidUserForActionException(string usernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidUserForAction)
        {
            BaseDescription = @"The current user {username} cannot perform this action. {reason}";
            // The key username is lower case to match the {username} token; the reason follows as
            // free text.
            SetParameter("username", usernameParameter);
            SetParameter("reason", reasonParameter);
        }
        public InvalidUserForActionException(Exception innerException, string usernameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.InvalidUserForAction, innerException)
        {
            BaseDescription = @"The current user {username} cannot perform this action. {reason}";
            SetParameter("username", usernameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
