/*
 * Reports that a user group cannot be deleted while it still contains users, using the
 * UsergroupNotEmpty resource id and a fixed description, optionally with the causing exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    public class UsergroupNotEmptyException : DalvoviaException
    {
        public UsergroupNotEmptyException()
            : base(ExceptionConstants.ResourceIds.UsergroupNotEmpty)
        {
            BaseDescription = "The user group cannot be deleted because it still contains users.";
        }

        public UsergroupNotEmptyException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.UsergroupNotEmpty, innerException)
        {
            BaseDescription = "The user group cannot be deleted because it still contains users.";
        }
    }
}
