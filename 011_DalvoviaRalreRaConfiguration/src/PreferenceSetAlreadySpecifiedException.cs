/*
 * Signals that a preference set name was given more than once, storing the set name as the single
 * parameter of the message. It mirrors the preference item exception at set level, with its own
 * resource id and template.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a preference set name is specified multiple times.
    /// </summary>
    internal class PreferenceSetAlreadySpecifiedException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PreferenceSetAlreadySpecifiedException(string preferencesetnameParameter) : base(ExceptionConstants.ResourceIds.PreferenceSetAlreadySpecified) {
            // The key preferencesetname in this template and in the SetParameter calls must stay
            // spelled alike in both constructors.
            this.BaseDescription = "The preference set \"{preferencesetname}\" can only be specified once.";
            base.SetParameter("preferencesetname", preferencesetnameParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public PreferenceSetAlreadySpecifiedException(System.Exception innerException, string preferencesetnameParameter) : base(ExceptionConstants.ResourceIds.PreferenceSetAlreadySpecified, innerException) {
            this.BaseDescription = "The preference set \"{preferencesetname}\" can only be specified once.";
            base.SetParameter("preferencesetname", preferencesetnameParameter);
        }
    }
}
