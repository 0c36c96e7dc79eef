namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The action needs a checked-out language object and it is not checked out.
    /// </summary>
    public class LngNotCheckedOutException : DalvoviaException
    {
        public LngNotCheckedOutException()
            : base(ExceptionConstants.ResourceIds.LngNotCheckedOut)
        {
            BaseDescription = "The language object is not checked out.";
        }
    }
}
