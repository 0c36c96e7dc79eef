namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The field named in double quotes is invalid here.
    /// </summary>
    public class InvalidFieldException : DalvoviaException
    {
        public InvalidFieldException(string fieldParameter)
            : base(ExceptionConstants.ResourceIds.InvalidField)
        {
            BaseDescription = "The field \"{field}\" is invalid.";
            SetParameter("field", fieldParameter);
        }
    }
}
