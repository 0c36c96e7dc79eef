using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The object in double quotes was not processed; the cause is kept as inner exception.
    /// </summary>
    public class ObjectNotProcessedException : DalvoviaException
    {
        public ObjectNotProcessedException(Exception innerException, string objectParameter)
            : base(ExceptionConstants.ResourceIds.ObjectNotProcessed, innerException)
        {
            BaseDescription = "The object \"{object}\" was not processed.";
            SetParameter("object", objectParameter);
        }
    }
}
