namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// A folder with that name already exists at that place.
    /// </summary>
    public class FolderAlreadyExistsException : DalvoviaException
    {
        public FolderAlreadyExistsException()
            : base(ExceptionConstants.ResourceIds.FolderAlreadyExists)
        {
            BaseDescription = "The folder already exists.";
        }
    }
}
