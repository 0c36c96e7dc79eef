using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Translation management from language missing exception defined as ExceptionConstants.ResourceIds.TranslationMgmtFromLanguageMissing
    /// </summary>
    internal class TranslationMgmtFromLanguageMissingException : ConfigurationException
    {
        /// <summary>
        /// Translation management from language missing exception with regared to valueParameter.
        /// </summary>
        /// <param name="valueParameter">The language</param>
        public TranslationMgmtFromLanguageMissingException(string valueParameter) : base(ExceptionConstants.ResourceIds.TranslationMgmtFromLanguageMissing)
        {
            // "value" may hold more than one language, as the "(s)" in the text allows.
            base.BaseDescription = "There is no \"FromLanguage\" specified in the Translation Management XML for the requested language(s) \"{value}\".";
            base.SetParameter("value", valueParameter);
        }

        /// <summary>
        /// Translation management from language missing exception with regared to valueParameter, with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="valueParameter">The language</param>
        public TranslationMgmtFromLanguageMissingException(System.Exception innerException, string valueParameter) : base(ExceptionConstants.ResourceIds.TranslationMgmtFromLanguageMissing, innerException)
        {
            // Same template and key as the constructor above.
            base.BaseDescription = "There is no \"FromLanguage\" specified in the Translation Management XML for the requested language(s) \"{value}\".";
            base.SetParameter("value", valueParameter);
        }

    }
}
