namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The language in double quotes is invalid; the reason follows as free text.
    /// </summary>
    public class InvalidLanguageException : DalvoviaException
    {
        public InvalidLanguageException(string languageParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.InvalidLanguage)
        {
            BaseDescription = "The language \"{language}\" is invalid. {reason}";
            SetParameter("language", languageParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
