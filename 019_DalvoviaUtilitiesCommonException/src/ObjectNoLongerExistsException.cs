/*
 * Reports that an object does not exist, with its name filled into the "object" placeholder, e.g.
 * Report1 gives: The "Report1" does not exist.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class ObjectNoLongerExistsException : DalvoviaException
    {
        public ObjectNoLongerExistsException(string objectParameter)
            : base(ExceptionConstants.ResourceIds.ObjectNoLongerExists)
        {
            BaseDescription = "The \"{object}\" does not exist.";
            SetParameter("object", objectParameter);
        }
        public ObjectNoLongerExistsException(System.Exception innerException, string objectParameter)
            : base(ExceptionConstants.ResourceIds.ObjectNoLongerExists, innerException)
        {
            BaseDescription = "The \"{object}\" does not exist.";
            SetParameter("object", objectParameter);
        }
    }
}
