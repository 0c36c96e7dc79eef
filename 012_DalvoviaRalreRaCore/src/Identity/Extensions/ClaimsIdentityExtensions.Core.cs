using System;
using System.Globalization;
using System.Security.Claims;
using System.Security.Principal;
using Dalvovia.RalreRa.Core.Identity.Common;
using Dalvovia.Utilities.Common.Extensions;

namespace Dalvovia.RalreRa.Core.Identity.Extensions
{
    /// <summary>
    /// Provides extension methods for working with <see cref="ClaimsPrincipal"/>.
    /// </summary>
    public static class ClaimsIdentityExtensions
    {
        /// <summary>
        /// Returns the external ID of the current <see cref="ClaimsPrincipal"/>.
        /// </summary>
        /// <param name="principal">The <see cref="ClaimsPrincipal"/>.</param>
        /// <returns>The external ID.</returns>
        public static string GetExternalId(this ClaimsPrincipal principal)
        {
            // NameIdentifier wins and Name is the fallback; null is returned when neither exists.
            string result = principal
                    .FindFirst(ClaimTypes.NameIdentifier)
                    ?.Value;

            //Falls back to the "name" claim type as external Id
            if (result == null)
            {
                var samlIdpClaimType = principal.FindFirst(ClaimTypes.Name);
                if (samlIdpClaimType == null)
                {
                    return null;
                }

                result = samlIdpClaimType.Value;
            }

            return result;
        }

        /// <summary>
        /// Returns the external ID of the current <see cref="ClaimsIdentity"/>.
        /// </summary>
        /// <param name="claimsIdentity">The <see cref="ClaimsIdentity"/>.</param>
        /// <returns>The external ID.</returns>
        internal static string GetExternalId(this ClaimsIdentity claimsIdentity)
        {
            // Same precedence as the ClaimsPrincipal overload, but looks only at this identity.
            return claimsIdentity.GetClaimValueOrDefault<string>(ClaimTypes.NameIdentifier)
                   ?? claimsIdentity.GetClaimValueOrDefault<string>(ClaimTypes.Name);
        }

        /// <summary>
        /// Returns the user card identifier of the current <see cref="ClaimsPrincipal"/>.
        /// </summary>
        /// <param name="principal">The <see cref="ClaimsPrincipal"/>.</param>
        /// <returns>The user card identifier.</returns>
        internal static long? GetUserCardId(this ClaimsPrincipal principal)
        {
            // Only a missing claim yields null; a present but non-numeric or out-of-range value
            // makes Convert.ToInt64 throw. Invariant culture matches how ClaimsIdentityFactory
            // writes the id.
            var userCardIdClaimValue = principal
                .FindFirst(RalreRaClaimTypes.UserCardId)
                ?.Value;

            return userCardIdClaimValue != null
                ? Convert.ToInt64(userCardIdClaimValue, CultureInfo.InvariantCulture)
                : (long?)null;
        }

        /// <summary>
        ///  Returns the name of the current <see cref="ClaimsPrincipal"/>.
        /// </summary>
        /// <param name="principal">The ClaimsPrincipal.</param>
        /// <returns>The username</returns>
        public static string GetRalreraUserName(this ClaimsPrincipal principal)
        {
            // FindFirst returns the first match across all identities of the principal, or null
            // when there is none.
            return principal
                .FindFirst(RalreRaClaimTypes.UserName)
                ?.Value;
        }

        /// <summary>
        /// Returns the application name of the current <see cref="ClaimsPrincipal"/>.
        /// </summary>
        /// <param name="principal">The <see cref="ClaimsPrincipal"/>.</param>
        /// <returns>The application name.</returns>
        internal static string GetApplicationName(this ClaimsPrincipal principal)
        {
            return principal
                .FindFirst(RalreRaClaimTypes.ApplicationName)
                ?.Value;
        }

        /// <summary>
        /// Returns the application name of the current <see cref="ClaimsIdentity"/>.
        /// </summary>
        /// <param name="identity">The <see cref="ClaimsIdentity"/>.</param>
        /// <returns>
        /// The application name.
        /// </returns>
        internal static string GetApplicationName(this ClaimsIdentity identity)
        {
            return identity.FindFirst(RalreRaClaimTypes.ApplicationName)?.Value;
        }
    }
}
