/*
 * Reports that loading the metadata configuration failed, with only a reason parameter and no
 * object id. Unlike the other templates that carry a reason, this one wraps {reason} in quotes.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class LoadingMetadataConfigurationFailedException : ConfigurationException
    {
        public LoadingMetadataConfigurationFailedException(string reasonParameter) :
            base(ExceptionConstants.ResourceIds.LoadingMetadataConfigurationFailed)
        {
            base.BaseDescription = @"Loading the metadata configuration failed. ""{reason}""";
            // Both constructors set this one key; the second also passes its inner exception to
            // the base.
            base.SetParameter("reason", reasonParameter);
        }
        public LoadingMetadataConfigurationFailedException(System.Exception innerException, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.LoadingMetadataConfigurationFailed, innerException)
        {
            base.BaseDescription = @"Loading the metadata configuration failed. ""{reason}""";
            base.SetParameter("reason", reasonParameter);
        }
    }
}
