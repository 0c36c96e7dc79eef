/*
 * Reports a failure while resolving metadata for one form, carrying the form id and a free-text
 * reason as the "formid" and "reason" parameters. It narrows ResolvingMetadataFailedException to a
 * single form and has a list counterpart. Both constructors use the ResolvingFormMetadataFailed
 * resource id and the same description, and the second chains the inner exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// ResolvingFormMetadataFailedException Exception
    /// </summary>
    public class ResolvingFormMetadataFailedException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// ResolvingFormMetadataFailed Exception 
        /// </summary>
        public ResolvingFormMetadataFailedException(string formidParameter, string reasonParameter)
           : base(ExceptionConstants.ResourceIds.ResolvingFormMetadataFailed)
        {
            // The placeholders {formid} and {reason} each need a SetParameter call with the same
            // key, and the second constructor repeats all three lines, so any edit must be made in
            // both.
            this.BaseDescription = "An error occurred while resolving metadata for the form \"{formid}\". {reason}";
                SetParameter("formid", formidParameter);
                SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// ResolvingFormMetadataFailed Exception
        /// </summary>
        public ResolvingFormMetadataFailedException(Exception innerException, string formidParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.ResolvingFormMetadataFailed, innerException)
        {
            this.BaseDescription = "An error occurred while resolving metadata for the form \"{formid}\". {reason}";
                SetParameter("formid", formidParameter);
                SetParameter("reason", reasonParameter);
        }
        #endregion
    }
}
