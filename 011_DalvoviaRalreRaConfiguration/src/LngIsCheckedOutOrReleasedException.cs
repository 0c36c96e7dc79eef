/*
 * Defines the internal ConfigurationException for an object that cannot be modified because it is
 * already checked out or released. The object is stored under the key "object".
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// The object {0} you are trying to modify is already checked out or is released.
    /// </summary>
    internal class LngIsCheckedOutOrReleasedException : ConfigurationException
    {
        public LngIsCheckedOutOrReleasedException(string objectParameter)
            : base(ExceptionConstants.ResourceIds.LngIsCheckedOutOrReleased)
        {
            // Here {object} is not in quotes, unlike most messages in this namespace. The value is
            // placed bare inside the sentence.
            BaseDescription = "The object {object} you are trying to modify is already checked out or is released.";
            SetParameter("object", objectParameter);

        }

        /// <summary>
        /// The inner exception comes first, then the object string. It sets the same single
        /// parameter.
        /// </summary>
        public LngIsCheckedOutOrReleasedException(Exception innerException, string objectParameter)
            : base(ExceptionConstants.ResourceIds.LngIsCheckedOutOrReleased, innerException)
        {
            BaseDescription = "The object {object} you are trying to modify is already checked out or is released.";
            SetParameter("object", objectParameter);

        }
    }
}
