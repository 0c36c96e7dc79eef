/*
 * Reports that a supplied password is invalid, using the InvalidPassword resource id and a fixed
 * description; the second constructor also records the underlying exception.
 */
using System;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.Utilities.Common.Exceptions
{
    public class InvalidPasswordException : DalvoviaException
    {
        public InvalidPasswordException()
            : base(ExceptionConstants.ResourceIds.InvalidPassword)
        {
            BaseDescription = "The given password is invalid.";
        }
        public InvalidPasswordException(Exception innerException) : base(ExceptionConstants.ResourceIds.InvalidPassword, innerException)
        {
            BaseDescription = "The given password is invalid.";
        }
    }
}
