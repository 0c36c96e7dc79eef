/*
 * Reports that another user changed an object in the meantime, keeping the object's name as the
 * "object" parameter; the overload taking an inner exception builds the same text and also chains
 * the cause.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class ObjectModifiedByOthersException : DalvoviaException
    {
        public ObjectModifiedByOthersException(string objectParameter)
            : base(ExceptionConstants.ResourceIds.ObjectModifiedByOthers)
        {
            BaseDescription = "The object \"{object}\" has been modified by another user in the meanwhile.";
            SetParameter("object", objectParameter);
        }
        public ObjectModifiedByOthersException(System.Exception innerException, string objectParameter)
            : base(ExceptionConstants.ResourceIds.ObjectModifiedByOthers, innerException)
        {
            BaseDescription = "The object \"{object}\" has been modified by another user in the meanwhile.";
            SetParameter("object", objectParameter);
        }
    }
}
