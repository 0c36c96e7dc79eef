/*
 * Describes an object that belongs to a released publication, with the object name and a reason.
 * Both constructors set the same template and two keys. The second one also forwards a causing
 * exception to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The object "{objectname}" is part of a released publication. {reason}
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class ObjectInReleasedPublicationException : DalvoviaException
    {
        public ObjectInReleasedPublicationException(string objectnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ObjectInReleasedPublication)
        {
            BaseDescription = @"The object ""{objectname}"" is part of a released publication. {reason}";
            // The object name is quoted in the template, while the reason follows unquoted. The
            // keys match the tokens objectname and reason.
            SetParameter("objectname", objectnameParameter);
            SetParameter("reason", reasonParameter);
        }
        public ObjectInReleasedPublicationException(Exception innerException, string objectnameParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ObjectInReleasedPublication, innerException)
        {
            BaseDescription = @"The object ""{objectname}"" is part of a released publication. {reason}";
            SetParameter("objectname", objectnameParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
