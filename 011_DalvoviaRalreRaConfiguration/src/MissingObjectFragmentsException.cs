/*
 * Defines the internal ConfigurationException for a fragment link whose fragments are missing in
 * an object. The object is stored as the only parameter, "object".
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The fragments used in a fragment link are missing in the object "{object}".
    /// </summary>
    internal class MissingObjectFragmentsException : ConfigurationException
    {
        public MissingObjectFragmentsException(string objectParameter)
            : base(ExceptionConstants.ResourceIds.MissingObjectFragments)
        {
            // Here the XML summary and this text both write the placeholder as {object}. It
            // matches the key set on the next line.
            BaseDescription = "The fragments used in a fragment link are missing in the object \"{object}\".";
            SetParameter("object", objectParameter);

        }

        /// <summary>
        /// Overload that keeps the inner exception ahead of the object string. It sets the same
        /// parameter.
        /// </summary>
        public MissingObjectFragmentsException(Exception innerException, string objectParameter)
            : base(ExceptionConstants.ResourceIds.MissingObjectFragments, innerException)
        {
            BaseDescription = "The fragments used in a fragment link are missing in the object \"{object}\".";
            SetParameter("object", objectParameter);

        }
    }
}
