namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The language object is already checked out by the calling user.
    /// </summary>
    public class LngIsCheckedOutBySameUserException : DalvoviaException
    {
        public LngIsCheckedOutBySameUserException()
            : base(ExceptionConstants.ResourceIds.LngIsCheckedOutBySameUser)
        {
            BaseDescription = "The language object is already checked out by you.";
        }
    }
}
