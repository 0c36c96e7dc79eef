/*
 * Reports a metadata resolution failure that is not tied to a named form or list, so the reason is
 * its only parameter. Both constructors use the ResolvingMetadataFailed resource id and the same
 * description, and one chains an inner exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// ResolvingMetadataFailedException Exception
    /// </summary>
    public class ResolvingMetadataFailedException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// ResolvingMetadataFailed Exception 
        /// </summary>
        public ResolvingMetadataFailedException(string reasonParameter)
           : base(ExceptionConstants.ResourceIds.ResolvingMetadataFailed)
        {
            // The reason is appended unquoted after the fixed sentence, unlike in
            // LoadingMetadataConfigurationFailedException, which quotes it.
            this.BaseDescription = "An error occurred while resolving metadata. {reason}";
                SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// ResolvingMetadataFailed Exception
        /// </summary>
        public ResolvingMetadataFailedException(Exception innerException, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.ResolvingMetadataFailed, innerException)
        {
            this.BaseDescription = "An error occurred while resolving metadata. {reason}";
                SetParameter("reason", reasonParameter);
        }
        #endregion
    }
}
