/*
 * Reports a method call that is invalid in the object's current state; the reason argument goes
 * after the colon of the description, e.g. "already closed" gives: ...current state: already
 * closed.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    public class RalreRaInvalidOperationException : DalvoviaException
    {
        public RalreRaInvalidOperationException(string reasonParameter)
            : base(ExceptionConstants.ResourceIds.RalreRaInvalidOperation)
        {
            BaseDescription = "A method call is invalid for the object's current state: {reason}";
            SetParameter("reason", reasonParameter);
        }

        public RalreRaInvalidOperationException(Exception innerException, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.RalreRaInvalidOperation, innerException)
        {
            BaseDescription = "A method call is invalid for the object's current state: {reason}";
            SetParameter("reason", reasonParameter);
        }
    }
}
