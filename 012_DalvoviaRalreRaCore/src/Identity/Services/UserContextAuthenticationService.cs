/*
 * Authenticates users by user name and password, or by an external claims identity mapped to a
 * stored user. It also checks principals against the configured application name. Every public
 * entry point except AuthenticateFromUsernameAndPassword first discards a leftover CallContext.
 * External identities flow through AuthenticateExternal, which requires an external id, validates
 * the application name with throwing enabled, maps the id to exactly one user row and builds a new
 * ClaimsIdentity. The password paths look up exactly one user row by name and let the user card
 * validate the password.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Core.Extensions;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity.Exceptions;
using Dalvovia.RalreRa.Core.Identity.Extensions;
using Dalvovia.RalreRa.Core.Identity.Factories;
using Dalvovia.RalreRa.Core.Identity.Interfaces;
using Dalvovia.RalreRa.Core.Resources;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Identity.Services
{
    internal class UserContextAuthenticationService : IAuthenticationService
    {
        private static readonly ILogService LogService = Utilities.Logging.LogService.Create();

        /// <summary>
        /// Authenticate from an identity with a claim for RalreRaUser identifier.
        /// </summary>
        /// <param name="identity">An identity containing necessary claims.</param>
        /// <returns>An authenticated principal</returns>
        public ClaimsIdentity AuthenticateFromIdentity(ClaimsIdentity identity)
        {
            var logToken = LogService.MethodEnter(true);
            try
            {
                // Cleared before the null check, so even a call with a null identity discards an
                // existing CallContext.
                ClearCallContext();
                if (identity == null)
                {
                    throw new RequiredParameterNotFoundException(nameof(identity), string.Empty);
                }
                // When the identity carries no application name the configured one is used, which
                // then passes ValidateApplicationName trivially.
                return AuthenticateExternal(identity.GetApplicationName() ?? ProjectConfiguration.Current.ApplicationName, identity.GetExternalId(), identity.Claims, identity.AuthenticationType);
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }

        public ClaimsPrincipal AuthenticateFromPrincipal(ClaimsPrincipal principal)
        {
            var logToken = LogService.MethodEnter(true);
            try
            {
                ClearCallContext();
                if (principal == null)
                {
                    throw new RequiredParameterNotFoundException(nameof(principal), string.Empty);
                }
                // Claims from all identities of the principal are merged, while the authentication
                // type comes from its primary Identity only. The resulting identity is wrapped in
                // a new principal.
                return new ClaimsPrincipal(AuthenticateExternal(principal.GetApplicationName() ?? ProjectConfiguration.Current.ApplicationName, principal.GetExternalId(), principal.Identities.SelectMany(i => i.Claims), principal.Identity.AuthenticationType));
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }

        /// <summary>
        /// Authenticate from username and password.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="ignorePasswordExpiration">If true, ignore any password expiration verification.</param>
        /// <param name="validateUserType">
        /// If true, validates for INTERNAL users; raising an AccessDeniedProfileMismatchException
        /// in case a user with a different UserType tries to authenticate.
        /// </param>
        /// <param name="authenticationContext">
        /// [contextOutput] out string[authenticationContext] after authentication success
        /// </param>
        /// <returns>Authenticated ClaimsPrincipal</returns>
        public ClaimsPrincipal AuthenticateFromUsernamePassword(string userName, string password, bool ignorePasswordExpiration, bool validateUserType, out string authenticationContext)
        {
            var logScope = new Dictionary<string, object>() { { nameof(userName), userName }, { nameof(ignorePasswordExpiration), ignorePasswordExpiration }, { nameof(validateUserType), validateUserType } };
            var logToken = LogService.MethodEnter(logScope, true);
            try
            {
                ClearCallContext();
                CurrentUserCard authenticatedUser = Authenticate(userName, password, ignorePasswordExpiration);
                // With validateUserType false any user type may sign in. With true, a user without
                // the VUSERTYPEINTERNAL type is refused, after the password has already been
                // checked.
                if (validateUserType && !authenticatedUser.IsUserType("VUSERTYPEINTERNAL"))
                {
                    throw new AccessDeniedProfileMismatchException(LocalizedStrings.AuthenticationService_Errors_RequiresInternalUser);
                }
                // The out value is assigned only on success; when any step above throws, no
                // context string is produced.
                authenticationContext = AuthenticationContextHelper.Assemble(authenticatedUser);
                // The typed user name is passed alongside the card's name, unlike the
                // context-string path, which passes the card's name twice.
                var claimsPrincipal = ClaimsIdentityFactory.CreateClaimsPrincipal(authenticatedUser.CardId, authenticatedUser.Name, ProjectConfiguration.Current.ApplicationName, userName, "UserContext");
                // Installed on the current thread as well as returned, matching
                // InitializeFromAuthenticationContext.
                Thread.CurrentPrincipal = claimsPrincipal;
                return claimsPrincipal;
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }

        /// <summary>
        /// Authenticate a user by userName and password, or throw an AccessDeniedProfileMismatchException in case a user with a different UserType tries to authenticate. This operation can not be intercepted.
        /// </summary>
        /// <param name="userName">The user name</param>
        /// <param name="password">The password</param>
        /// <param name="ignorePasswordExpiration">if <value>true</value> will ignore the verification of password age</param>
        public void AuthenticateFromUsernameAndPassword(string userName, string password, bool ignorePasswordExpiration)
        {
            var logScope = new Dictionary<string, object>() { { nameof(userName), userName }, { nameof(ignorePasswordExpiration), ignorePasswordExpiration } };
            var logToken = LogService.MethodEnter(logScope, true);
            try
            {
                // Only verifies credentials and the internal-user check: it neither clears the
                // CallContext nor sets a thread principal or produces a context string.
                if (!Authenticate(userName, password, ignorePasswordExpiration).IsInternalUser())
                {
                    throw new AccessDeniedProfileMismatchException(LocalizedStrings.AuthenticationService_Errors_RequiresInternalUser);
                }
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }

        internal bool ValidatePrincipal(ClaimsPrincipal principal)
        {
            // A null principal throws, but a principal missing either claim simply yields false.
            if (principal == null) throw new RequiredParameterNotFoundException(nameof(principal), string.Empty);

            var userCardId = principal.GetUserCardId();
            var applicationName = principal.GetApplicationName();

            // The null checks run first, so ValidateApplicationName never takes its null shortcut
            // here. The non-throwing mode turns a mismatched name into false with a Trace log
            // entry.
            return userCardId != null && applicationName != null && ValidateApplicationName(applicationName, false);
        }

        #region Private methods

        /// <summary>
        /// Authenticates user against the database. Verifies whether the user name and password is known and not expired.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="ignorePasswordExpiration">If true, ignore any password expiration verification.</param>
        private static CurrentUserCard Authenticate(string userName, string password, bool ignorePasswordExpiration)
        {
            // The lookup by name must yield exactly one table with exactly one row. An unknown
            // name (zero rows) and several matching rows both raise
            // AccessDeniedProfileMismatchException carrying the count.
            var usersDataSet = UserContextData.Create().GetUserInformation(userName);
            if (usersDataSet.Tables.Count != 1)
            {
                throw new AccessDeniedProfileMismatchException(usersDataSet.Tables.Count.ToString(CultureInfo.InvariantCulture));
            }
            long userInformationCount = usersDataSet.Tables[0].Rows.Count;
            if (userInformationCount != 1)
            {
                throw new AccessDeniedProfileMismatchException(userInformationCount.ToString(CultureInfo.InvariantCulture));
            }
            // Checks that the result has a USERID column before that column is read.
            DatabaseCommand.ValidateColumnCollection(usersDataSet.Tables[0].Columns, new List<string>() { "USERID" });
            long userCardId = IshConverter.ToLong("UserCardId", usersDataSet.Tables[0].Rows[0]["USERID"]);
            var user = CurrentUserCard.Get(userCardId, true);
            // ignorePasswordExpiration is passed straight to the card's ValidatePassword; the card
            // returned is fetched again afterwards.
            user.ValidatePassword(password, ignorePasswordExpiration);
            return CurrentUserCard.Get(userCardId, true);
        }

        private static CurrentUserCard Authenticate(string externalId)
        {
            // Same one-table, one-row rule as the password lookup, but each failure is logged with
            // the external id, and zero and multiple matches get distinct messages.
            var usersDataSet = UserContextData.Create().FindUser(externalId);
            if (usersDataSet.Tables.Count != 1)
            {
                LogService.Error("No matching profile found for Identity[{externalId}].", externalId);
                throw new AccessDeniedProfileMismatchException(usersDataSet.Tables.Count.ToString(CultureInfo.InvariantCulture));
            }
            long userInformationCount = usersDataSet.Tables[0].Rows.Count;
            if (userInformationCount != 1)
            {
                if (userInformationCount == 0)
                {
                    LogService.Error("No matching profile found for Identity[{externalId}].", externalId);
                }
                else
                {
                    LogService.Error("Too many matching profiles found for Identity[{externalId}].", externalId);
                }
                throw new AccessDeniedProfileMismatchException(userInformationCount.ToString(CultureInfo.InvariantCulture));
            }
            // USERNAME is required here in addition to USERID because it is written to the mapping
            // log entry.
            DatabaseCommand.ValidateColumnCollection(usersDataSet.Tables[0].Columns, new List<string>() { "USERID", "USERNAME" });
            string dalvoviaUserName = usersDataSet.Tables[0].Rows[0]["USERNAME"].ToString();
            long userCardId = IshConverter.ToLong("UserCardId", usersDataSet.Tables[0].Rows[0]["USERID"]);
            LogService.Info("Mapped Identity[{externalId}] to DalvoviaUser[{userName}]", externalId, dalvoviaUserName);
            return CurrentUserCard.Get(userCardId, true);
        }

        /// <summary>
        /// Validates the application name against the project configuration.
        /// </summary>
        /// <exception cref="AccessDeniedInvalidApplicationNameException"></exception>
        private static bool ValidateApplicationName(string applicationName, bool throwException)
        {
            // A null name counts as valid, so callers that must reject a missing name check for
            // null themselves, as ValidatePrincipal does.
            if (applicationName == null) return true;
            string expectedApplicationName = ProjectConfiguration.Current.ApplicationName;
            if (string.Equals(applicationName, expectedApplicationName, StringComparison.OrdinalIgnoreCase)) return true;
            // Throwing mode logs at Error and raises AccessDeniedInvalidApplicationNameException
            // with the expected and actual names; otherwise the mismatch is only traced and false
            // is returned.
            if (throwException)
            {
                LogService.Error("The claim '{claim}' contains an invalid application name. Expected: {expectedApplicationName}, actual: {actualApplicationName}.", "IshApplicationName", expectedApplicationName, applicationName);
                throw new AccessDeniedInvalidApplicationNameException(expectedApplicationName, applicationName);
            }
            else
            {
                LogService.Trace("The claim '{claim}' contains an invalid application name. Expected: {expectedApplicationName}, actual: {actualApplicationName}.", "IshApplicationName", expectedApplicationName, applicationName);
                return false;
            }
        }

        /// <summary>
        /// Authenticates the principal and issues an identity.
        /// </summary>
        private static ClaimsIdentity AuthenticateExternal(string applicationName, string externalId, IEnumerable<Claim> externalClaims, string authenticationType)
        {
            // Order matters: the external id is checked first, then the application name, so
            // neither a missing id nor a foreign application reaches the database lookup.
            if (string.IsNullOrEmpty(externalId))
            {
                // The localized template is filled with the two claim type URIs, ClaimTypes.Name
                // and ClaimTypes.NameIdentifier.
                throw new RequiredParameterNotFoundException(nameof(externalId),
                  string.Format(CultureInfo.CurrentCulture,
                    LocalizedStrings.AuthenticationService_Errors_RequiresExternalId,
                  ClaimTypes.Name, ClaimTypes.NameIdentifier));
            }
            ValidateApplicationName(applicationName, true);
            var dalvoviaUser = Authenticate(externalId);
            // The new identity combines the mapped card's id and name with the application name,
            // the external id, the incoming claims and the authentication type.
            return ClaimsIdentityFactory.CreateIdentity(dalvoviaUser.CardId, dalvoviaUser.Name, applicationName, externalId, externalClaims, authenticationType);
        }

        #endregion

        private static void ClearCallContext()
        {
            // Matches the guard in UserContextAuthenticationContextConverterService: any
            // CallContext found is logged with its id and cleared.
            if (CallContext.IsInitialized())
            {
                LogService.Warn("There should not be a CallContext during authentication. Clearing CallContext '{repositoryContextId}'.", CallContext.RepositoryContext.Id);
                CallContext.Clear();
            }
        }
    }
}
