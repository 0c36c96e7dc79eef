/*
 * Reports that the metadata configuration failed to load. It takes only a reason parameter and
 * names nothing that was being loaded. Both constructors use the
 * LoadingMetadataConfigurationFailed resource id and identical text, and one chains an inner
 * exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// LoadingMetadataConfigurationFailedException Exception
    /// </summary>
    public class LoadingMetadataConfigurationFailedException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// LoadingMetadataConfigurationFailed Exception 
        /// </summary>
        public LoadingMetadataConfigurationFailedException(string reasonParameter)
           : base(ExceptionConstants.ResourceIds.LoadingMetadataConfigurationFailed)
        {
            // Here {reason} is wrapped in escaped quotes, unlike the unquoted {reason} of the
            // other loading and resolving exceptions, so the reason appears quoted in the text.
            this.BaseDescription = "Loading the metadata configuration failed. \"{reason}\"";
                SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// LoadingMetadataConfigurationFailed Exception
        /// </summary>
        public LoadingMetadataConfigurationFailedException(Exception innerException, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.LoadingMetadataConfigurationFailed, innerException)
        {
            this.BaseDescription = "Loading the metadata configuration failed. \"{reason}\"";
                SetParameter("reason", reasonParameter);
        }
        #endregion
    }
}
