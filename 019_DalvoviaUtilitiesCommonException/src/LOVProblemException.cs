/*
 * Reports that a value is absent from its list of values, using the LOVProblem resource id and a
 * fixed description, optionally wrapping the cause.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    public class LOVProblemException : DalvoviaException
    {
        public LOVProblemException()
            : base(ExceptionConstants.ResourceIds.LOVProblem)
        {
            BaseDescription = "The value is not present in the corresponding list of value.";
        }

        public LOVProblemException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.LOVProblem, innerException)
        {
            BaseDescription = "The value is not present in the corresponding list of value.";
        }
    }
}
