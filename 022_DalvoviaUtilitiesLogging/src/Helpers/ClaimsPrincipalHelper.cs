/*
 * Reads and simulates an application name that is carried as an "IshApplicationName" claim on the
 * current principal. GetApplicationName returns null when there is no principal or no such claim,
 * and GetProjectSuffix builds on it.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading;

namespace Dalvovia.Utilities.Logging.Helpers
{
    public static class ClaimsPrincipalHelper
    {
        internal static string GetApplicationName()
        {
            if (ClaimsPrincipal.Current == null)
            {
                return null;
            }

            var claims = ClaimsPrincipal.Current.FindAll("IshApplicationName");
            // If several matching claims exist, only the first one's value is used.
            if (claims == null || !claims.Any())
            {
                return null;
            }

            return claims.First().Value;
        }

        internal static string GetProjectSuffix()
        {
            string applicationName = GetApplicationName();
            // Strips either prefix, so "RalreRaAuthorABC" yields "ABC"; null passes through as
            // null.
            return applicationName?.Replace("RalreRaAuthor", "").Replace("RalreRaBuilder", "");
        }

        public static void SimulateFromApplicationName(string applicationName)
        {
            if (applicationName == null)
            {
                throw new ArgumentNullException(nameof(applicationName));
            }

            // Stripping both prefixes before adding "RalreRaAuthor" avoids a doubled prefix: both
            // "ABC" and "RalreRaBuilderABC" give the claim value "RalreRaAuthorABC".
            applicationName = applicationName.Replace("RalreRaAuthor", "").Replace("RalreRaBuilder", "");

            var ishClaim = new Claim("IshApplicationName", $"RalreRaAuthor{applicationName}");
            // The new principal wraps the thread's existing identity together with the added
            // claim, and it replaces the principal for the current thread only.
            var identity = new ClaimsIdentity(Thread.CurrentPrincipal.Identity, new[] { ishClaim });
            Thread.CurrentPrincipal = new ClaimsPrincipal(identity);
        }
    }
}
