using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// Helper class to access the UserId information
    /// </summary>
    public class IshCurrentUser : IIshCurrentUser
    {
        /// <summary>
        /// The user context is read once, when the instance is constructed. If the call context
        /// later holds a different user context object, this instance does not see it.
        /// </summary>
        private readonly IUserContext _userContext = CallContext.RepositoryContext.UserContext;
        /// <summary>
        /// Gets the user name which is logged in. Requires the IIshCurrentUser field as parameter to CreateResponse.
        /// </summary>
        /// <value>
        /// Returns the current user name.
        /// </value>
        public string Name
        {
            get { return _userContext.UserName; }
        }
        /// <summary>
        /// Gets the id of the current user name. Requires the IIshCurrentUser field as parameter to CreateResponse.
        /// </summary>
        /// <value>
        /// Returns the current user id.
        /// </value>
        public string Id
        {
            get { return _userContext.UserId; }
        }
        /// <summary>
        /// Gets the language of the current user name. Requires the IIshCurrentUser field as parameter to CreateResponse.
        /// </summary>
        /// <value>
        /// Returns the current user language id.
        /// </value>
        public string LanguageId
        {
            get { return _userContext.UserLanguageElement; }
        }
        /// <summary>
        /// Gets the language of the current user name. Requires the IIshCurrentUser field as parameter to CreateResponse.
        /// </summary>
        /// <value>
        /// Returns the current user language.
        /// </value>
        public IshLovValue Language
        {
            // The language is parsed again on every read of this property. "LanguageId" is the
            // field name passed to the parser.
            get { return LOVValueParser.ParseLanguage("LanguageId", LanguageId, false); }
        }
    }
}
