using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Invalid object type exception defined as ExceptionConstants.ResourceIds.InvalidObjectType
    /// </summary>
    internal class InvalidObjectTypeException : ConfigurationException
    {
        /// <summary>
        /// Invalid object type exception with regared to objectParameter and expectedParameter.
        /// </summary>
        /// <param name="objectParameter">The current object type</param>
        /// <param name="expectedParameter">The expected object type</param>
        public InvalidObjectTypeException(string objectParameter, string expectedParameter) : base(ExceptionConstants.ResourceIds.InvalidObjectType)
        {
            // "object" is the type found and "expected" the type required; swapping the arguments
            // inverts the message.
            base.BaseDescription = "Invalid object type \"{object}\". Expected \"{expected}\" type.";
            base.SetParameter("object", objectParameter);
            base.SetParameter("expected", expectedParameter);
        }

        /// <summary>
        /// Invalid object type exception with regared to objectParameter and expectedParameter, with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="objectParameter">The current object type</param>
        /// <param name="expectedParameter">The expected object type</param>
        public InvalidObjectTypeException(System.Exception innerException, string objectParameter, string expectedParameter) : base(ExceptionConstants.ResourceIds.InvalidObjectType, innerException)
        {
            // Same template and keys, with the inner exception added.
            base.BaseDescription = "Invalid object type \"{object}\". Expected \"{expected}\" type.";
            base.SetParameter("object", objectParameter);
            base.SetParameter("expected", expectedParameter);
        }

    }
}
