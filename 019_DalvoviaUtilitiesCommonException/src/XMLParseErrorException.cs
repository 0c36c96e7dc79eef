/*
 * Reports invalid XML in a named object, recording the object and a reason that fill the two
 * placeholders of the description.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class XMLParseErrorException : DalvoviaException
    {
        public XMLParseErrorException(string objectParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.XMLParseError)
        {
            // The reason follows the sentence, e.g. object cfg.xml and reason "Missing root."
            // give: The object "cfg.xml" contains invalid XML. Missing root.
            BaseDescription = "The object \"{object}\" contains invalid XML. {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);
        }
        public XMLParseErrorException(System.Exception innerException, string objectParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.XMLParseError, innerException)
        {
            BaseDescription = "The object \"{object}\" contains invalid XML. {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
