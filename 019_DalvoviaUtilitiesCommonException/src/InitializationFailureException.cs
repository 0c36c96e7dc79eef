/*
 * Defines the exception for a failed initialization: both constructors pass the
 * InitializationFailure resource id to DalvoviaException, set a template ending in a {reason}
 * placeholder, and bind the caller's reason string to that key, the second constructor also
 * handing an inner exception to the base.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// Common - Initialization failed. <reason>
    /// </summary>
    [Serializable]
    public class InitializationFailureException : DalvoviaException
    {

        public InitializationFailureException(string reasonParameter)
        : base(ExceptionConstants.ResourceIds.InitializationFailure)
        {
            this.BaseDescription = "Initialization failed. {reason}";
            this.SetParameter("reason", reasonParameter);
        }

        public InitializationFailureException(Exception innerException, string reasonParameter)
        : base(ExceptionConstants.ResourceIds.InitializationFailure, innerException)
        {
            this.BaseDescription = "Initialization failed. {reason}";
            this.SetParameter("reason", reasonParameter);
        }
    }

}
