namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// An object cannot be moved into itself.
    /// </summary>
    public class CannotBeMovedToItSelfException : DalvoviaException
    {
        public CannotBeMovedToItSelfException()
            : base(ExceptionConstants.ResourceIds.CannotBeMovedToItSelf)
        {
            BaseDescription = "The object cannot be moved to itself.";
        }
    }
}
