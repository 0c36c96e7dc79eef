/*
 * Turns an authentication context string into a claims principal, a user reference or an
 * application name. The ref parameter lets the first call replace the caller's string.
 */
using System.Security.Claims;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Core.Identity.Interfaces
{
    public interface IAuthenticationContextConverterService
    {
        ClaimsPrincipal InitializeFromAuthenticationContext(ref string authenticationContext);
        long GetUserRef(string authenticationContext);
        string GetApplicationName(string authenticationContext);
    }
}
