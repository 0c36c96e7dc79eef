/*
 * Reports an object that is not in released status, with its name, its current status and a
 * reason. Both constructors store the same template and three keys. The overload with an inner
 * exception passes that cause to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The object "{objectname}" is not released, its current status is "{status}". {reason}
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class ObjectIsNotReleasedException : DalvoviaException
    {
        public ObjectIsNotReleasedException(string objectnameParameter, string statusParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ObjectIsNotReleased)
        {
            // The name and status appear in quotes; the reason is appended unquoted.
            BaseDescription = @"The object ""{objectname}"" is not released, its current status is ""{status}"". {reason}";
            SetParameter("objectname", objectnameParameter);
            // The status is text, so the caller supplies whatever label it uses for the current
            // state.
            SetParameter("status", statusParameter);
            SetParameter("reason", reasonParameter);
        }
        public ObjectIsNotReleasedException(Exception innerException, string objectnameParameter, string statusParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ObjectIsNotReleased, innerException)
        {
            BaseDescription = @"The object ""{objectname}"" is not released, its current status is ""{status}"". {reason}";
            SetParameter("objectname", objectnameParameter);
            SetParameter("status", statusParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
