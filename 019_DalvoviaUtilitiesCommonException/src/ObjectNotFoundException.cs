/*
 * Reports a lookup that found nothing, recording the kind of object, its value, and the name and
 * value of the search parameter.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class ObjectNotFoundException : DalvoviaException
    {
        public ObjectNotFoundException(string objectParameter, string valueParameter, string paramnameParameter, string paramvalueParameter)
            : base(ExceptionConstants.ResourceIds.ObjectNotFound)
        {
            // Only paramvalue is quoted, e.g. object Folder, value 7, paramname id and paramvalue
            // 7 give: The Folder 7 does not exist. [id:"7"]
            BaseDescription = "The {object} {value} does not exist. [{paramname}:\"{paramvalue}\"]";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
            SetParameter("paramname", paramnameParameter);
            SetParameter("paramvalue", paramvalueParameter);
        }
        public ObjectNotFoundException(System.Exception innerException, string objectParameter, string valueParameter, string paramnameParameter, string paramvalueParameter)
            : base(ExceptionConstants.ResourceIds.ObjectNotFound, innerException)
        {
            BaseDescription = "The {object} {value} does not exist. [{paramname}:\"{paramvalue}\"]";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
            SetParameter("paramname", paramnameParameter);
            SetParameter("paramvalue", paramvalueParameter);
        }
    }
}
