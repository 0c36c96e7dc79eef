/*
 * Reports an invalid identifier together with the reason, filling the "object" and "reason"
 * placeholders from the constructor arguments.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class InvalidElementNameException : DalvoviaException
    {
        public InvalidElementNameException(string objectParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.InvalidElementName)
        {
            // The reason follows the sentence unquoted, e.g. object a/b and reason "Too long."
            // resolve to: The identifier "a/b" is invalid. Too long.
            BaseDescription = "The identifier \"{object}\" is invalid. {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);
        }
        public InvalidElementNameException(System.Exception innerException, string objectParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.InvalidElementName, innerException)
        {
            BaseDescription = "The identifier \"{object}\" is invalid. {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
