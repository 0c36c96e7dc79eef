/*
 * Signals that a preference item name was given more than once, storing that name as the only
 * parameter of the message. Both constructors pass the same resource id, and the second also
 * forwards a causing exception.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a preference item name is specified multiple times.
    /// </summary>
    internal class PreferenceItemAlreadySpecifiedException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PreferenceItemAlreadySpecifiedException(string preferenceitemnameParameter) : base(ExceptionConstants.ResourceIds.PreferenceItemAlreadySpecified) {
            // Only the name is recorded, not where the duplicate occurred, so the message shows
            // which item repeated but not its position.
            this.BaseDescription = "The preference item \"{preferenceitemname}\" can only be specified once.";
            base.SetParameter("preferenceitemname", preferenceitemnameParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public PreferenceItemAlreadySpecifiedException(System.Exception innerException, string preferenceitemnameParameter) : base(ExceptionConstants.ResourceIds.PreferenceItemAlreadySpecified, innerException) {
            this.BaseDescription = "The preference item \"{preferenceitemname}\" can only be specified once.";
            base.SetParameter("preferenceitemname", preferenceitemnameParameter);
        }
    }
}
