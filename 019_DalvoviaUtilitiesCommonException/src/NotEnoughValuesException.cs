using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The field in double quotes does not have enough values.
    /// </summary>
    public class NotEnoughValuesException : DalvoviaException
    {
        public NotEnoughValuesException(Exception innerException, string fieldParameter)
            : base(ExceptionConstants.ResourceIds.NotEnoughValues, innerException)
        {
            BaseDescription = "The field \"{field}\" does not have enough values.";
            SetParameter("field", fieldParameter);
        }
    }
}
