/*
 * Defines the internal ConfigurationException for object data that points to a reusable reference
 * that does not exist. It has no parameters, so the message does not name the missing reference.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The object data contains a reference to a non-existing reusable reference.
    /// </summary>
    internal class InvalidReusableObjectReferenceException : ConfigurationException
    {
        public InvalidReusableObjectReferenceException()
            : base(ExceptionConstants.ResourceIds.InvalidReusableObjectReference)
        {
            BaseDescription = "The object data contains a reference to a non-existing reusable reference.";
        }

        /// <summary>
        /// Wraps the cause. The description is duplicated here and must stay in step with the other
        /// constructor.
        /// </summary>
        public InvalidReusableObjectReferenceException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.InvalidReusableObjectReference, innerException)
        {
            BaseDescription = "The object data contains a reference to a non-existing reusable reference.";
        }
    }
}
