namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The version number in double quotes is invalid; the reason follows as free text.
    /// </summary>
    public class InvalidVersionNrException : DalvoviaException
    {
        public InvalidVersionNrException(string versionParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.InvalidVersionNr)
        {
            BaseDescription = "The version number \"{version}\" is invalid. {reason}";
            SetParameter("version", versionParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
