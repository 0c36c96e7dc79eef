namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// Raised when a required parameter is missing or empty. The object is the missing parameter;
    /// the text after it (location or reason) may be empty.
    /// </summary>
    public class RequiredParameterNotFoundException : DalvoviaException
    {
        public RequiredParameterNotFoundException(string objectParameter)
            : this(objectParameter, string.Empty)
        {
        }
        public RequiredParameterNotFoundException(string objectParameter, string locationParameter)
            : base(ExceptionConstants.ResourceIds.RequiredParameterNotFound)
        {
            BaseDescription = "The required parameter \"{object}\" was not found. {location}";
            SetParameter("object", objectParameter);
            SetParameter("location", locationParameter);
        }
    }
}
