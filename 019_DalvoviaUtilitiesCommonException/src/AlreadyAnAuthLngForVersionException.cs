namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The version already has an authoring language.
    /// </summary>
    public class AlreadyAnAuthLngForVersionException : DalvoviaException
    {
        public AlreadyAnAuthLngForVersionException()
            : base(ExceptionConstants.ResourceIds.AlreadyAnAuthLngForVersion)
        {
            BaseDescription = "There is already an authoring language for this version.";
        }
    }
}
