using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Replace language not allowed exception defined as ExceptionConstants.ResourceIds.ReplaceLanguageNotAllowed
    /// </summary>
    internal class ReplaceLanguageNotAllowedException : ConfigurationException
    {
        /// <summary>
        /// Replace language not allowed exception with regared to oldvalueParameter.
        /// </summary>
        /// <param name="oldvalueParameter">The language that's being replaced</param>
        public ReplaceLanguageNotAllowedException(string oldvalueParameter) : base(ExceptionConstants.ResourceIds.ReplaceLanguageNotAllowed)
        {
            // Only the single "oldvalue" placeholder is used.
            base.BaseDescription = "You are not allowed to replace existing language \"{oldvalue}\".";
            base.SetParameter("oldvalue", oldvalueParameter);
        }

        /// <summary>
        /// Replace language not allowed exception with regared to oldvalueParameter, with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="oldvalueParameter">The language that's being replaced</param>
        public ReplaceLanguageNotAllowedException(System.Exception innerException, string oldvalueParameter) : base(ExceptionConstants.ResourceIds.ReplaceLanguageNotAllowed, innerException)
        {
            // Same template and key as the first constructor.
            base.BaseDescription = "You are not allowed to replace existing language \"{oldvalue}\".";
            base.SetParameter("oldvalue", oldvalueParameter);
        }

    }
}
