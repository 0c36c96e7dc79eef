using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Not supported object type exception defined as ExceptionConstants.ResourceIds.NotSupportedObjectType
    /// </summary>
    internal class NotSupportedObjectTypeException : ConfigurationException
    {
        /// <summary>
        /// Not supported object type exception with regared to objecttypeParameter.
        /// </summary>
        /// <param name="objecttypeParameter">The object type</param>
        public NotSupportedObjectTypeException(string objecttypeParameter) : base(ExceptionConstants.ResourceIds.NotSupportedObjectType)
        {
            // The "objecttype" key is lowercase in both the template and the call.
            base.BaseDescription = "Object type \"{objecttype}\" is not supported.";
            base.SetParameter("objecttype", objecttypeParameter);
        }

        /// <summary>
        /// Not supported object type exception with regared to objecttypeParameter, with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="objecttypeParameter">The object type</param>
        public NotSupportedObjectTypeException(System.Exception innerException, string objecttypeParameter) : base(ExceptionConstants.ResourceIds.NotSupportedObjectType, innerException)
        {
            // Same template and key, with the inner exception.
            base.BaseDescription = "Object type \"{objecttype}\" is not supported.";
            base.SetParameter("objecttype", objecttypeParameter);
        }

    }
}
