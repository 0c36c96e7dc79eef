/*
 * Reports that the user has no access to an object, naming it in the "object" placeholder of both
 * the resource message and the built-in description.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class SecurityProblemException : DalvoviaException
    {
        public SecurityProblemException(string objectParameter)
            : base(ExceptionConstants.ResourceIds.SecurityProblem)
        {
            BaseDescription = "You have no access to the object \"{object}\".";
            SetParameter("object", objectParameter);
        }
        public SecurityProblemException(System.Exception innerException, string objectParameter)
            : base(ExceptionConstants.ResourceIds.SecurityProblem, innerException)
        {
            BaseDescription = "You have no access to the object \"{object}\".";
            SetParameter("object", objectParameter);
        }
    }
}
