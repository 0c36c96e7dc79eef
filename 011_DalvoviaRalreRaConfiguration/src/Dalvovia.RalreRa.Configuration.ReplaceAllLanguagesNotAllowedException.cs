using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Replace all languages not allowed exception defined as ExceptionConstants.ResourceIds.ReplaceAllLanguagesNotAllowed
    /// </summary>
    internal class ReplaceAllLanguagesNotAllowedException : ConfigurationException
    {
        /// <summary>
        /// Replace all languages not allowed exception with regared to oldvalueParameter and newvalueParameter.
        /// </summary>
        /// <param name="oldvalueParameter">Old language value</param>
        /// <param name="newvalueParameter">New language value</param>
        public ReplaceAllLanguagesNotAllowedException(string oldvalueParameter, string newvalueParameter) : base(ExceptionConstants.ResourceIds.ReplaceAllLanguagesNotAllowed)
        {
            // Both the old and the new language value are quoted in the message; each needs its
            // own SetParameter key, "oldvalue" and "newvalue".
            base.BaseDescription = "You are not allowed to replace ALL existing languages \"{oldvalue}\" with a completely new value \"{newvalue}\". At least one language should be in the old and new value.";
            // Order of the two SetParameter calls does not matter, but the key names must match
            // the placeholders in the template exactly.
            base.SetParameter("oldvalue", oldvalueParameter);
            base.SetParameter("newvalue", newvalueParameter);
        }

        /// <summary>
        /// Replace all languages not allowed exception with regared to oldvalueParameter and newvalueParameter, with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="oldvalueParameter">Old language value</param>
        /// <param name="newvalueParameter">New language value</param>
        public ReplaceAllLanguagesNotAllowedException(System.Exception innerException, string oldvalueParameter, string newvalueParameter) : base(ExceptionConstants.ResourceIds.ReplaceAllLanguagesNotAllowed, innerException)
        {
            // Same template and keys as the first constructor; edit both together.
            base.BaseDescription = "You are not allowed to replace ALL existing languages \"{oldvalue}\" with a completely new value \"{newvalue}\". At least one language should be in the old and new value.";
            base.SetParameter("oldvalue", oldvalueParameter);
            base.SetParameter("newvalue", newvalueParameter);
        }

    }
}
