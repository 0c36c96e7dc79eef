/*
 * Defines the invalid processing-instruction exception with two constructors that set the same
 * description and the same object and value parameters. One of them also keeps the causing
 * exception as the inner exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The processing-instruction contains invalid information.
    /// </summary>
    public class InvalidProcessingInstructionException : DalvoviaException
    {
        public InvalidProcessingInstructionException(string objectParameter, string valueParameter)
            : base(ExceptionConstants.ResourceIds.InvalidProcessingInstruction)
        {
            BaseDescription = "The processing-instruction contains invalid information: {object} {value}.";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
        }
        /// <summary>
        /// Works like the first constructor but passes innerException to the base, so the
        /// underlying failure stays attached. The description and parameters are repeated here, so
        /// both constructors must be edited together.
        /// </summary>
        public InvalidProcessingInstructionException(System.Exception innerException, string objectParameter, string valueParameter)
            : base(ExceptionConstants.ResourceIds.InvalidProcessingInstruction, innerException)
        {
            BaseDescription = "The processing-instruction contains invalid information: {object} {value}.";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
        }
    }
}
