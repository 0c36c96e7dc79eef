/*
 * Exposes sign-in and lookup operations for callers of the business layer. The login methods pass
 * credentials to Authentication.Current, and the static helpers read or convert the authentication
 * context held by Authorization. GetIshType resolves an identifier to a card value through a
 * card-value management factory that is created on first use and then cached in the instance.
 * GetResource and GetSupportedUiLanguages read language-specific data located through
 * ProjectConfiguration.Current.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Claims;
using System.IO;
using System.Xml.Linq;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Interfaces.Management;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.Selector;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Connect.SolrLucene;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Business
{
    public class Application : IApplication
    {
        /// <summary>
        /// One logger shared by all instances, created when the type is first initialised.
        /// </summary>
        private static readonly ILogService _logService = LogService.Create(null);

        private ICardValueManagementFactory _cardValueManagementFactory;

        internal ICardValueManagementFactory CardValueManagementFactory
        {
            // Creates the default factory on the first read and keeps it. A factory assigned
            // through the setter is used instead. Assigning null makes the next read create a
            // fresh default factory.
            get => _cardValueManagementFactory ?? (_cardValueManagementFactory = new CardValueManagementFactory());
            set => _cardValueManagementFactory = value;
        }

        /// <summary>
        /// Runs the synchronous username/password authentication and wraps the resulting principal
        /// in an already-completed task, so no work happens asynchronously. The user context
        /// produced through the out parameter is discarded.
        /// </summary>
        public System.Threading.Tasks.Task<ClaimsPrincipal> AuthenticateAsync(string userName, string passWord, bool ignorePasswordExpiration)
            => System.Threading.Tasks.Task.FromResult(Authentication.Current.AuthenticateFromUsernamePassword(userName, passWord, ignorePasswordExpiration, true, out string _));

        /// <summary>
        /// Returns userRef of user userName as string when already logged in.
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="passWord">Password</param>
        /// <param name="ignorePasswordExpiration">Ignore possibly expired password</param>
        /// <returns></returns>
        public string Login(string userName, string passWord, bool ignorePasswordExpiration)
        {
            _logService.Info("for [" + userName + "]");
            // Logs the managed thread id together with process and call-context details, so a
            // sign-in can be matched to its thread and process in the log.
            _logService.Info($"[threadid: {Environment.CurrentManagedThreadId}][{DiagnosticsHelper.GetProcessLogInfo()}{CallContext.GetCallContextLogInfo()}");
            _logService.Info("Login from: " + DiagnosticsHelper.GetStartMethodName());
            string userContext;
            // The user context string is filled through the out parameter; that string, not the
            // call's return value, is what Login returns.
            Authentication.Current.AuthenticateFromUsernamePassword(userName, passWord, ignorePasswordExpiration, true, out userContext);
            return userContext;
        }

        public void Login2(string userName, string password, bool ignorePasswordExpiration)
        {
            // The user name is passed as an argument for the {userName} placeholder rather than
            // concatenated into the message text.
            _logService.Info("The user '{userName}' is trying to sign in.", userName);
            Authentication.Current.AuthenticateFromUsernameAndPassword(userName, password, ignorePasswordExpiration);
        }

        public string Authenticate(System.Security.Principal.IIdentity identity)
        {
            // Identity-based authentication is not offered by this class; every call throws.
            throw new System.NotSupportedException();
        }

        public static string GetApplicationName(string authenticationContext)
        {
            // Decodes the application name from a context string such as the one
            // GetAuthenticationContext returns.
            return Authorization.Converter.GetApplicationName(authenticationContext);
        }

        public static string GetAuthenticationContext()
        {
            return Authorization.Current.AuthenticationContext;
        }

        public static long GetUserRef(string authenticationContext)
        {
            // Reads the numeric user reference from the same kind of context string that
            // GetApplicationName decodes.
            return Authorization.Converter.GetUserRef(authenticationContext);
        }

        public static Dictionary<string, string>  GetSupportedUiLanguages()
        {
            List<string> languageAbbreviations = ProjectConfiguration.Current.GetExceptionResourceLanguages();
            Dictionary<string, string> retVal = new Dictionary<string, string>();
            foreach (var abbreviation in languageAbbreviations)
            {
                // CreateSpecificCulture turns a neutral abbreviation into a specific culture, so
                // the key may be region-qualified. If two abbreviations resolve to the same
                // culture name, Add throws on the duplicate key.
                CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture(abbreviation);
                retVal.Add(cultureInfo.Name, cultureInfo.NativeName);
            }
            return retVal;
        }

        public IshType GetIshType(string id)
        {
            CardValue cardValue;
            var cardValueManagement = CardValueManagementFactory.Create(CardTypeElement.CTMAP);
            // Text that parses as a long is looked up as a numeric card id. Any other text goes
            // through string conformance as a content object id. For example, "12345" takes the
            // first branch and "ABC-1" takes the second.
            if (long.TryParse(id, out long longId))
            {
                cardValue = cardValueManagement.GetCardValue(NumericStandard.ConformCardId("longId", longId), false);
            }
            else
            {
                cardValue = cardValueManagement.GetCardValue(StringStandard.ConformContentObjectId("id", id, false, true, false));
            }
            // The result carries the card type of whichever card value was found on either branch.
            return new IshType("cardTypeId", cardValue.CardTypeId);
        }

        public string GetResource(string baseName, string language)
        {
            string filePath = ProjectConfiguration.Current.GetResourceFile(language, baseName);
            // A missing file raises a load error naming both the base name and the language,
            // before XElement.Load is reached.
            if (!File.Exists(filePath))
            {
                throw new ErrorLoadingXMLException("baseName", $"Cannot find resource file with the name {baseName} and language {language}.");
            }
            // Parses the file as XML and returns it re-serialised. Malformed XML therefore fails
            // here, and whitespace in the returned text may differ from the file's own text.
            var retVal = XElement.Load(filePath);
            return retVal.ToString();
        }
    }
}
