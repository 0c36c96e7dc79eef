namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The folder type does not allow the action.
    /// </summary>
    public class InvalidFolderTypeException : DalvoviaException
    {
        public InvalidFolderTypeException()
            : base(ExceptionConstants.ResourceIds.InvalidFolderType)
        {
            BaseDescription = "The folder type is invalid.";
        }
    }
}
