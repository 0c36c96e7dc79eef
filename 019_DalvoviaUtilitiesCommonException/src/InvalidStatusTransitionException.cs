namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The status change of the object in double quotes is not allowed.
    /// </summary>
    public class InvalidStatusTransitionException : DalvoviaException
    {
        public InvalidStatusTransitionException(string objectParameter)
            : base(ExceptionConstants.ResourceIds.InvalidStatusTransition)
        {
            BaseDescription = "The status transition of the object \"{object}\" is not allowed.";
            SetParameter("object", objectParameter);
        }
    }
}
