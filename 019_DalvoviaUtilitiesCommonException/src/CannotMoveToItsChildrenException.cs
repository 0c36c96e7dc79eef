namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// A folder cannot be moved into one of its own subfolders.
    /// </summary>
    public class CannotMoveToItsChildrenException : DalvoviaException
    {
        public CannotMoveToItsChildrenException()
            : base(ExceptionConstants.ResourceIds.CannotMoveToItsChildren)
        {
            BaseDescription = "The folder cannot be moved to one of its subfolders.";
        }
    }
}
