namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The value in double quotes given for the object contains characters that are not allowed;
    /// the offending characters are listed.
    /// </summary>
    public class InvalidCharactersException : DalvoviaException
    {
        public InvalidCharactersException(string objectParameter, string valueParameter, string charactersParameter)
            : base(ExceptionConstants.ResourceIds.InvalidCharacters)
        {
            BaseDescription = "The value \"{value}\" of {object} contains invalid characters \"{characters}\".";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
            SetParameter("characters", charactersParameter);
        }
    }
}
