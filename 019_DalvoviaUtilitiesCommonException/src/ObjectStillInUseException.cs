namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// Raised when an object cannot be deleted or changed because other objects still refer to it.
    /// The database layer fills the object, value and field parameters when it knows them.
    /// </summary>
    public class ObjectStillInUseException : DalvoviaException
    {
        public ObjectStillInUseException()
            : base(ExceptionConstants.ResourceIds.ObjectStillInUse)
        {
            BaseDescription = "The object is still in use.";
        }
        public ObjectStillInUseException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.ObjectStillInUse, innerException)
        {
            BaseDescription = "The object is still in use.";
        }
    }
}
