/*
 * Builds an error saying that a field may not be used during a given action, with the field,
 * action and reason as named values. Both constructors store the same template and the same three
 * values. The second also passes a causing exception to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Usage of field "{field}" during a "{action}" action is not allowed. {reason}
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class ActionProtectedFieldException : DalvoviaException
    {
        public ActionProtectedFieldException(string fieldParameter, string actionParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ActionProtectedField)
        {
            BaseDescription = @"Usage of field ""{field}"" during a ""{action}"" action is not allowed. {reason}";
            // Each key matches a brace token in the template above, so renaming a token means
            // renaming its key too.
            SetParameter("field", fieldParameter);
            SetParameter("action", actionParameter);
            SetParameter("reason", reasonParameter);
        }
        public ActionProtectedFieldException(Exception innerException, string fieldParameter, string actionParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ActionProtectedField, innerException)
        {
            BaseDescription = @"Usage of field ""{field}"" during a ""{action}"" action is not allowed. {reason}";
            SetParameter("field", fieldParameter);
            SetParameter("action", actionParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
