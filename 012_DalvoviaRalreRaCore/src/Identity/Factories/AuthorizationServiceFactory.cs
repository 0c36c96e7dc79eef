/*
 * Hands out the authorization service behind Authorization.Current, creating a fresh
 * UserContextAuthorizationService on every Create call.
 */
using Dalvovia.RalreRa.Core.Identity.Interfaces;
using Dalvovia.RalreRa.Core.Identity.Services;

namespace Dalvovia.RalreRa.Core.Identity.Factories
{
    internal static class AuthorizationServiceFactory
    {
        public static IAuthorizationService Create()
        {
            return new UserContextAuthorizationService();
        }
    }
}
