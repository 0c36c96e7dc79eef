/*
 * Reports that an object already exists, storing its name as the "object" parameter used by both
 * the resource message and the built-in description; both constructors set the same text.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class ObjectAlreadyExistException : DalvoviaException
    {
        public ObjectAlreadyExistException(string objectParameter)
            : base(ExceptionConstants.ResourceIds.ObjectAlreadyExist)
        {
            BaseDescription = "The object \"{object}\" already exists.";
            SetParameter("object", objectParameter);
        }
        public ObjectAlreadyExistException(System.Exception innerException, string objectParameter)
            : base(ExceptionConstants.ResourceIds.ObjectAlreadyExist, innerException)
        {
            BaseDescription = "The object \"{object}\" already exists.";
            SetParameter("object", objectParameter);
        }
    }
}
