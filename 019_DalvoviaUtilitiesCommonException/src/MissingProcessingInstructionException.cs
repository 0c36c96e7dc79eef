/*
 * Defines the exception for a processing-instruction that is missing or lacks some content. Its
 * one constructor fills the object placeholder, so the text names what was absent.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The processing-instruction contains no {object} or is missing.
    /// </summary>
    public class MissingProcessingInstructionException : DalvoviaException
    {
        public MissingProcessingInstructionException(string objectParameter)
            : base(ExceptionConstants.ResourceIds.MissingProcessingInstruction)
        {
            BaseDescription = "The processing-instruction contains no {object} or is missing.";
            SetParameter("object", objectParameter);
        }
    }
}
