/*
 * Reports a metadata resolution failure that is not tied to a form or list, so it carries only a
 * reason under the key reason. Both constructors share one template and one key, and the second
 * also forwards an inner exception.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class ResolvingMetadataFailedException : ConfigurationException
    {
        public ResolvingMetadataFailedException(string reasonParameter) :
            base(ExceptionConstants.ResourceIds.ResolvingMetadataFailed)
        {
            base.BaseDescription = @"An error occurred while resolving metadata. {reason}";
            base.SetParameter("reason", reasonParameter);
        }
        public ResolvingMetadataFailedException(System.Exception innerException, string reasonParameter) :
            base(ExceptionConstants.ResourceIds.ResolvingMetadataFailed, innerException)
        {
            base.BaseDescription = @"An error occurred while resolving metadata. {reason}";
            base.SetParameter("reason", reasonParameter);
        }
    }
}
