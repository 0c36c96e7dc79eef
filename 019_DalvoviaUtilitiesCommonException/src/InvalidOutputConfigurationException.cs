/*
 * Reports an invalid output configuration under the InvalidOutputConfiguration resource id with a
 * fixed description and no parameters, with or without an inner exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class InvalidOutputConfigurationException: DalvoviaException
    {
        public InvalidOutputConfigurationException(): base(ExceptionConstants.ResourceIds.InvalidOutputConfiguration)
        {
            BaseDescription = "The output configuration is invalid.";
        }
        public InvalidOutputConfigurationException(System.Exception innerException) : base(ExceptionConstants.ResourceIds.InvalidOutputConfiguration, innerException)
        {
            BaseDescription = "The output configuration is invalid.";
        }
    }
}
