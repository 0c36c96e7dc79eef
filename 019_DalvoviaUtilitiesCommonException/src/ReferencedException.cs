/*
 * Reports that an object cannot be deleted because other objects still reference it, using the
 * Referenced resource id and a fixed description that tells the user to find and remove the
 * references.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    public class ReferencedException : DalvoviaException
    {
        public ReferencedException()
            : base(ExceptionConstants.ResourceIds.Referenced)
        {
            BaseDescription = "Impossible to delete the object because it is referenced by one or more objects. Generate a report to find the reference(s). Remove the reference(s) and try again.";
        }

        public ReferencedException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.Referenced, innerException)
        {
            BaseDescription = "Impossible to delete the object because it is referenced by one or more objects. Generate a report to find the reference(s). Remove the reference(s) and try again.";
        }
    }
}
