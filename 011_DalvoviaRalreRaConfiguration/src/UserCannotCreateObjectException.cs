/*
 * Reports that a user who has write access to one object still may not create an object in a given
 * user group. Each constructor records the user name, the object granting write access, the user
 * group, a free-text reason, and the card element and card type, all as strings under keys that
 * match the template. The second constructor also forwards the causing exception to the base.
 */
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a user with write access on a certain object cannot create an object in the usergroup the object defined by that user belongs to.
    /// </summary>
    internal class UserCannotCreateObjectException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public UserCannotCreateObjectException(string usernameParameter, string writeaccessParameter, string usergroupParameter, string reasonParameter, string cardelementParameter, string cardtypeParameter) : base(ExceptionConstants.ResourceIds.UserCannotCreateObject) {
            // The reason sits unquoted before the bracketed tail, where the card element and card
            // type follow short tags, so a reason given as a full sentence reads naturally.
            this.BaseDescription = "User \"{username}\" having write access to \"{writeaccess}\" cannot create an object in usergroup \"{usergroup}\". {reason} [ce:{cardelement} ct:{cardtype}]";
            base.SetParameter("username", usernameParameter);
            base.SetParameter("writeaccess", writeaccessParameter);
            base.SetParameter("usergroup", usergroupParameter);
            base.SetParameter("reason", reasonParameter);
            base.SetParameter("cardelement", cardelementParameter);
            base.SetParameter("cardtype", cardtypeParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public UserCannotCreateObjectException(System.Exception innerException, string usernameParameter, string writeaccessParameter, string usergroupParameter, string reasonParameter, string cardelementParameter, string cardtypeParameter) : base(ExceptionConstants.ResourceIds.UserCannotCreateObject, innerException) {
            // Identical text to the first constructor; change both together.
            this.BaseDescription = "User \"{username}\" having write access to \"{writeaccess}\" cannot create an object in usergroup \"{usergroup}\". {reason} [ce:{cardelement} ct:{cardtype}]";
            base.SetParameter("username", usernameParameter);
            base.SetParameter("writeaccess", writeaccessParameter);
            base.SetParameter("usergroup", usergroupParameter);
            base.SetParameter("reason", reasonParameter);
            base.SetParameter("cardelement", cardelementParameter);
            base.SetParameter("cardtype", cardtypeParameter);
        }
    }
}
