/*
 * Reports a setup failure with a free-text reason, optionally chaining the cause, e.g. reason
 * "disk full" resolves the description to: Setup Failure: disk full.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class SetupFailureException : DalvoviaException
    {
        public SetupFailureException(string reasonParameter)
            : base(ExceptionConstants.ResourceIds.SetupFailure)
        {
            BaseDescription = "Setup Failure: {reason}";
            SetParameter("reason", reasonParameter);
        }
        public SetupFailureException(System.Exception innerException, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.SetupFailure, innerException)
        {
            BaseDescription = "Setup Failure: {reason}";
            SetParameter("reason", reasonParameter);
        }
    }
}
