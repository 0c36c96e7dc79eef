/*
 * Reports a rejected value along with why it was rejected, through the "value" and "reason"
 * parameters.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class InvalidValueException : DalvoviaException
    {
        public InvalidValueException(string valueParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.InvalidValue)
        {
            // The reason follows the sentence unquoted, e.g. value 42 and reason "Must be below
            // 10." give: The given value "42" is invalid. Must be below 10.
            BaseDescription = "The given value \"{value}\" is invalid. {reason}";
            SetParameter("value", valueParameter);
            SetParameter("reason", reasonParameter);
        }
        public InvalidValueException(System.Exception innerException, string valueParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.InvalidValue, innerException)
        {
            BaseDescription = "The given value \"{value}\" is invalid. {reason}";
            SetParameter("value", valueParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
