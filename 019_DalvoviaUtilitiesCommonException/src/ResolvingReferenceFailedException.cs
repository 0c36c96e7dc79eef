/*
 * Reports that a reference could not be resolved, passing the reference text as the "reference"
 * parameter. The constructors share the ResolvingReferenceFailed resource id and description and
 * differ only in chaining an inner exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// ResolvingReferenceFailedException Exception
    /// </summary>
    public class ResolvingReferenceFailedException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// ResolvingReferenceFailed Exception 
        /// </summary>
        public ResolvingReferenceFailedException(string referenceParameter)
           : base(ExceptionConstants.ResourceIds.ResolvingReferenceFailed)
        {
            // There is no reason placeholder, so the cause is available only through the inner
            // exception of the second constructor.
            this.BaseDescription = "Resolving reference for \"{reference}\" failed.";
                SetParameter("reference", referenceParameter);
        }

        /// <summary>
        /// ResolvingReferenceFailed Exception
        /// </summary>
        public ResolvingReferenceFailedException(Exception innerException, string referenceParameter)
            : base(ExceptionConstants.ResourceIds.ResolvingReferenceFailed, innerException)
        {
            this.BaseDescription = "Resolving reference for \"{reference}\" failed.";
                SetParameter("reference", referenceParameter);
        }
        #endregion
    }
}
