namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The document type does not fit the folder; the folder's content type is given in double quotes.
    /// </summary>
    public class InvalidDocTypeforFolderException : DalvoviaException
    {
        public InvalidDocTypeforFolderException(string typeParameter)
            : base(ExceptionConstants.ResourceIds.InvalidDocTypeforFolder)
        {
            BaseDescription = "The document type is not valid for this folder of type \"{type}\".";
            SetParameter("type", typeParameter);
        }
    }
}
