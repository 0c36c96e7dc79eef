/*
 * Turns a serialized authentication context string back into a signed-in user, and reads single
 * parts of such a string. InitializeFromAuthenticationContext clears any leftover CallContext and
 * validates the string through Authenticate. It then rewrites the caller's string from the
 * authenticated user card, builds a claims principal and installs it on the current thread.
 * GetUserRef and GetApplicationName only split the string with
 * AuthenticationContextHelper.Disassemble. They perform none of the timestamp, application or
 * database checks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity.Factories;
using Dalvovia.RalreRa.Core.Identity.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Identity.Services
{
    internal class UserContextAuthenticationContextConverterService : IAuthenticationContextConverterService
    {
        private static readonly ILogService LogService = Utilities.Logging.LogService.Create();

        public ClaimsPrincipal InitializeFromAuthenticationContext(ref string authenticationContext)
        {
            var logToken = LogService.MethodEnter(true);
            try
            {
                // A CallContext left over from earlier work on this thread is logged with its id
                // and discarded, so authentication starts without it.
                if (CallContext.IsInitialized())
                {
                    LogService.Warn("There should not be a CallContext during authentication. Clearing CallContext '{repositoryContextId}'.", CallContext.RepositoryContext.Id);
                    CallContext.Clear();
                }
                var authenticatedUser = Authenticate(authenticationContext);
                authenticationContext = AuthenticationContextHelper.Assemble(authenticatedUser); // Reassemble while Authenticate has verified the DateTime part
                // The card's name is passed in the slot where AuthenticateFromUsernamePassword
                // passes the typed login name, since the context string holds no login name.
                var claimsPrincipal = ClaimsIdentityFactory.CreateClaimsPrincipal(authenticatedUser.CardId, authenticatedUser.Name, ProjectConfiguration.Current.ApplicationName, authenticatedUser.Name, "UserContext");
                // Set on the thread as well as returned, so later code on this thread sees the
                // authenticated user through Thread.CurrentPrincipal.
                Thread.CurrentPrincipal = claimsPrincipal;
                return claimsPrincipal;
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }

        public long GetUserRef(string authenticationContext)
        {
            // Initialized before the try because the finally block reads it; if Disassemble
            // throws, 0 is what MethodExit logs.
            long userId = 0;
            var logToken = LogService.MethodEnter(true);
            try
            {
                AuthenticationContextHelper.Disassemble(authenticationContext,
                                                        out userId, out var applicationName, out var dateTime);
                LogService.DebugVariables(new Dictionary<string, object>() { { nameof(userId), userId }, { nameof(applicationName), applicationName }, { nameof(dateTime), dateTime } });
                return userId;
            }
            finally
            {
                LogService.MethodExit(userId, logToken);
            }
        }

        public string GetApplicationName(string authenticationContext)
        {
            // Starts as null for the same reason as in GetUserRef: the finally block logs it even
            // when Disassemble throws.
            string applicationName = null;
            var logToken = LogService.MethodEnter(true);
            try
            {
                AuthenticationContextHelper.Disassemble(authenticationContext,
                                                        out var userId, out applicationName, out var dateTime);
                LogService.DebugVariables(new Dictionary<string, object>() { { nameof(userId), userId }, { nameof(applicationName), applicationName }, { nameof(dateTime), dateTime } });
                return applicationName;
            }
            finally
            {
                LogService.MethodExit(applicationName, logToken);
            }
        }

        #region private static methods

        /// <summary>
        /// Authenticates the authentication context containing the user card id, application name and timestamp.
        /// </summary>
        /// <returns>The authenticated user card.</returns>
        private static CurrentUserCard Authenticate(string authenticationContext)
        {
            // The string carries three parts: user card id, application name and a UTC timestamp.
            // Each is checked below before the database is asked.
            AuthenticationContextHelper.Disassemble(authenticationContext,
                                                       out var userCardId, out var applicationName, out var authenticationDateTimeUtc);
            LogService.DebugVariables(new Dictionary<string, object>() { { nameof(userCardId), userCardId }, { nameof(applicationName), applicationName }, { "dateTime", authenticationDateTimeUtc } });
            // If DateTime.Min is provided, throw new security error.
            if (authenticationDateTimeUtc == DateTime.MinValue)
            {
                // Checked before the expiry test, so a MinValue timestamp yields the no-app-info
                // error rather than ContextExpiredException.
                throw new AccessDeniedNoAppInfoException();
            }
            // A context issued for another application is refused.
            if (!string.Equals(applicationName, ProjectConfiguration.Current.ApplicationName, StringComparison.OrdinalIgnoreCase))
            {
                // The comparison is ordinal and ignores case, so names differing only in letter
                // case are accepted.
                throw new AccessDeniedNoAppInfoException();
            }
            // Check expiration, report if difference is too large
            if (authenticationDateTimeUtc.Add(ProjectConfiguration.Current.AuthenticationContextExpirationPeriod) < DateTime.UtcNow)
            {
                // Example: a context stamped at 10:00 UTC with an 8-hour configured period is
                // accepted until 18:00 UTC and refused after that.
                throw new ContextExpiredException();
            }
            // Verify actual userId part in this token
            var usersDataSet = UserContextData.Create().ValidateUser(userCardId);
            // ValidateUser must return exactly one table holding exactly one row; otherwise the
            // offending count becomes the exception text.
            if (usersDataSet.Tables.Count != 1)
            {
                throw new AccessDeniedProfileMismatchException(usersDataSet.Tables.Count.ToString(CultureInfo.InvariantCulture));
            }
            if (usersDataSet.Tables[0].Rows.Count != 1)
            {
                throw new AccessDeniedProfileMismatchException(usersDataSet.Tables[0].Rows.Count.ToString(CultureInfo.InvariantCulture));
            }
            // The card is loaded only after all checks pass.
            return CurrentUserCard.Get(userCardId, true);
        }

        #endregion
    }
}
