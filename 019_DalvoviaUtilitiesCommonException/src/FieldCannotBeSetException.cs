namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The field named in double quotes cannot be set on this object.
    /// </summary>
    public class FieldCannotBeSetException : DalvoviaException
    {
        public FieldCannotBeSetException(string fieldParameter)
            : base(ExceptionConstants.ResourceIds.FieldCannotBeSet)
        {
            BaseDescription = "The field \"{field}\" cannot be set.";
            SetParameter("field", fieldParameter);
        }
    }
}
