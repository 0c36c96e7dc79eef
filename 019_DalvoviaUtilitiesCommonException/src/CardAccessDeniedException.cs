/*
 * Reports that access to an object was denied, using the CardAccessDenied resource id and a fixed
 * description; the second constructor also keeps the causing exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    public class CardAccessDeniedException : DalvoviaException
    {
        public CardAccessDeniedException()
            : base(ExceptionConstants.ResourceIds.CardAccessDenied)
        {
            BaseDescription = "Access to the object is denied.";
        }

        public CardAccessDeniedException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.CardAccessDenied, innerException)
        {
            BaseDescription = "Access to the object is denied.";
        }
    }
}
