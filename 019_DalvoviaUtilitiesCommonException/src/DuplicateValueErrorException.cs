/*
 * Reports that a value already exists, storing it as the "value" parameter shown by both the
 * resource message and the built-in description, e.g. abc gives: The value "abc" already exists.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class DuplicateValueErrorException : DalvoviaException
    {
        public DuplicateValueErrorException(string valueParameter)
            : base(ExceptionConstants.ResourceIds.DuplicateValueError)
        {
            BaseDescription = "The value \"{value}\" already exists.";
            SetParameter("value", valueParameter);
        }
        public DuplicateValueErrorException(System.Exception innerException, string valueParameter)
            : base(ExceptionConstants.ResourceIds.DuplicateValueError, innerException)
        {
            BaseDescription = "The value \"{value}\" already exists.";
            SetParameter("value", valueParameter);
        }
    }
}
