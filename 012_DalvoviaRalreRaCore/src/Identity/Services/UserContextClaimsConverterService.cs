/*
 * Converts incoming claims into this library's identities by delegating every call to the
 * UserContextAuthenticationService captured at construction. Each call is wrapped in MethodEnter
 * and MethodExit logging. ConvertFromClaims runs the full external authentication, including
 * clearing any CallContext. ValidatePrincipal only checks the card id and application name claims.
 */
using System.Security.Claims;
using Dalvovia.RalreRa.Core.Extensions;
using Dalvovia.RalreRa.Core.Identity.Extensions;
using Dalvovia.RalreRa.Core.Identity.Interfaces;
using Dalvovia.RalreRa.Core.Identity.Services.Base;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Identity.Services
{
    /// <summary>
    /// Extracted most business logic out of ClaimsConverter implementation to have <see cref="Authentication" /> more richer.
    /// </summary>
    internal class UserContextClaimsConverterService : IClaimsConverterService
    {
        private static readonly ILogService LogService = Utilities.Logging.LogService.Create();
        private readonly UserContextAuthenticationService _authenticationService;

        internal UserContextClaimsConverterService()
        {
            // Authentication.InternalCurrent builds a new service on each access, so each
            // converter holds its own instance; that service has no instance fields.
            _authenticationService = Authentication.InternalCurrent;
        }

        public ClaimsPrincipal ConvertFromClaims(ClaimsPrincipal principal)
        {
            var logToken = LogService.MethodEnter(true);
            try
            {
                return _authenticationService.AuthenticateFromPrincipal(principal);
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }

        public ClaimsIdentity ConvertFromClaims(ClaimsIdentity claimsIdentity)
        {
            var logToken = LogService.MethodEnter(true);
            try
            {
                return _authenticationService.AuthenticateFromIdentity(claimsIdentity);
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }

        public bool ValidatePrincipal(ClaimsPrincipal principal)
        {
            var logToken = LogService.MethodEnter(true);
            try
            {
                // Throws on a null principal rather than returning false, because the delegate
                // does.
                return _authenticationService.ValidatePrincipal(principal);
            }
            finally
            {
                LogService.MethodExit(logToken);
            }
        }
    }
}
