/*
 * Defines the exception for an extra processing-instruction. It is built from its resource id with
 * a fixed English text, whose one reason placeholder is filled from the constructor argument.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// More than one processing-instruction was found.
    /// </summary>
    public class ExtraProcessingInstructionException : DalvoviaException
    {
        public ExtraProcessingInstructionException(string reasonParameter)
            : base(ExceptionConstants.ResourceIds.ExtraProcessingInstruction)
        {
            BaseDescription = "Extra processing-instruction found. {reason}";
            SetParameter("reason", reasonParameter);
        }
    }
}
