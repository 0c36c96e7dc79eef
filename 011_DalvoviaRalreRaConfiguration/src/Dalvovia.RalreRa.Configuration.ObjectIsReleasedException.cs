using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Object is released exception defined as ExceptionConstants.ResourceIds.ObjectIsReleased
    /// </summary>
    internal class ObjectIsReleasedException : ConfigurationException
    {
        /// <summary>
        /// Object is released exception with regared to objectParameter and reasonParameter.
        /// </summary>
        /// <param name="objectParameter">The released object</param>
        /// <param name="reasonParameter">Reason for the release of the object</param>
        public ObjectIsReleasedException(string objectParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ObjectIsReleased)
        {
            // The {reason} placeholder follows the first sentence directly, so callers supply it
            // as a full sentence; an empty reason leaves only the first sentence.
            base.BaseDescription = "The object \"{object}\" is released. {reason}";
            // Both "object" and "reason" must be set or their placeholders stay unfilled.
            base.SetParameter("object", objectParameter);
            base.SetParameter("reason", reasonParameter);
        }

        /// <summary>
        /// Object is released exception with regared to objectParameter and reasonParameter, with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="objectParameter">The released object</param>
        /// <param name="reasonParameter">Reason for the release of the object</param>
        public ObjectIsReleasedException(System.Exception innerException, string objectParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ObjectIsReleased, innerException)
        {
            // Same template and keys as the constructor above.
            base.BaseDescription = "The object \"{object}\" is released. {reason}";
            base.SetParameter("object", objectParameter);
            base.SetParameter("reason", reasonParameter);
        }

    }
}
