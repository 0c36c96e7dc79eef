/*
 * Signals that an operation needs administrative rights, carrying the AdministratorRightRequired
 * resource id and a fixed English description, with or without a wrapped inner exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class AdministratorRightRequiredException : DalvoviaException
    {
        public AdministratorRightRequiredException()
            : base(ExceptionConstants.ResourceIds.AdministratorRightRequired)
        {
            BaseDescription = "Administrative rights are required.";
        }
        public AdministratorRightRequiredException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.AdministratorRightRequired, innerException)
        {
            BaseDescription = "Administrative rights are required.";
        }
    }
}
