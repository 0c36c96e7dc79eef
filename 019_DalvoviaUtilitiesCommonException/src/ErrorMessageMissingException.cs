/*
 * Reports that a called method or operation failed with an error that could not be read or
 * converted, using the ErrorMessageMissing resource id and a fixed description that points to
 * server-side logging.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    public class ErrorMessageMissingException : DalvoviaException
    {
        public ErrorMessageMissingException()
            : base(ExceptionConstants.ResourceIds.ErrorMessageMissing)
        {
            BaseDescription = "The method or operation returned an error which could not be read or converted. Please verify the server side logging.";
        }

        public ErrorMessageMissingException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.ErrorMessageMissing, innerException)
        {
            BaseDescription = "The method or operation returned an error which could not be read or converted. Please verify the server side logging.";
        }
    }
}
