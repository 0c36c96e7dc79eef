namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The XML of an object could not be loaded.
    /// </summary>
    public class ErrorLoadingXMLException : DalvoviaException
    {
        public ErrorLoadingXMLException(string objectParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.ErrorLoadingXML)
        {
            BaseDescription = "Error loading the XML for the object \"{object}\": {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
