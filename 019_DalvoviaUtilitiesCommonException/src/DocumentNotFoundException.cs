namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The document was not found. Callers may replace BaseDescription with a more specific text.
    /// </summary>
    public class DocumentNotFoundException : DalvoviaException
    {
        public DocumentNotFoundException()
            : base(ExceptionConstants.ResourceIds.DocumentNotFound)
        {
            BaseDescription = "The document was not found.";
        }
    }
}
