/*
 * Reports that resolving a reference failed, storing the reference text under the key reference.
 * The template has no reason slot, so any detail about the cause travels only through the inner
 * exception of the second constructor.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class ResolvingReferenceFailedException : ConfigurationException
    {
        public ResolvingReferenceFailedException(string referenceParameter) :
            base(ExceptionConstants.ResourceIds.ResolvingReferenceFailed)
        {
            base.BaseDescription = @"Resolving reference for ""{reference}"" failed.";
            base.SetParameter("reference", referenceParameter);
        }
        public ResolvingReferenceFailedException(System.Exception innerException, string referenceParameter) :
            base(ExceptionConstants.ResourceIds.ResolvingReferenceFailed, innerException)
        {
            base.BaseDescription = @"Resolving reference for ""{reference}"" failed.";
            base.SetParameter("reference", referenceParameter);
        }
    }
}
