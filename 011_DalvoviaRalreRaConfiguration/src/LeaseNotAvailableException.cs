/*
 * Raised when an operation needs a database token to lease and none is available. Each constructor
 * stores a reason together with the card element, the field element, and the token's name and
 * value, all under keys that appear as placeholders in the template. The second constructor also
 * forwards the causing exception to the base.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when no database token is available for leasing, while this is necessary for the operation to succeed.
    /// </summary>
    internal class LeaseNotAvailableException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public LeaseNotAvailableException(string reasonParameter, string cardelementParameter, string fieldelementParameter, string tokennameParameter, string tokenvalueParameter) : base(ExceptionConstants.ResourceIds.LeaseNotAvailable) {
            // Here the reason is wrapped in quotes, and the identifiers follow in a bracket after
            // short tags, with tokenname and tokenvalue written out in full.
            this.BaseDescription = "No database token available for lease. \"{reason}\" [ce:{cardelement} fe:{fieldelement} tokenname:{tokenname} tokenvalue:{tokenvalue}]";
            base.SetParameter("reason", reasonParameter);
            base.SetParameter("cardelement", cardelementParameter);
            base.SetParameter("fieldelement", fieldelementParameter);
            base.SetParameter("tokenname", tokennameParameter);
            base.SetParameter("tokenvalue", tokenvalueParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public LeaseNotAvailableException(System.Exception innerException, string reasonParameter, string cardelementParameter, string fieldelementParameter, string tokennameParameter, string tokenvalueParameter) : base(ExceptionConstants.ResourceIds.LeaseNotAvailable, innerException) {
            // Same text as the first constructor; edit both together.
            this.BaseDescription = "No database token available for lease. \"{reason}\" [ce:{cardelement} fe:{fieldelement} tokenname:{tokenname} tokenvalue:{tokenvalue}]";
            base.SetParameter("reason", reasonParameter);
            base.SetParameter("cardelement", cardelementParameter);
            base.SetParameter("fieldelement", fieldelementParameter);
            base.SetParameter("tokenname", tokennameParameter);
            base.SetParameter("tokenvalue", tokenvalueParameter);
        }
    }
}
