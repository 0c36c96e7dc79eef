namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// Raised when an object is locked by another action, for example when the database reports a
    /// lock or wait timeout.
    /// </summary>
    public class ObjectInUseException : DalvoviaException
    {
        public ObjectInUseException(System.Exception innerException)
            : base(ExceptionConstants.ResourceIds.ObjectInUse, innerException)
        {
            BaseDescription = "The object is in use by another action.";
        }
    }
}
