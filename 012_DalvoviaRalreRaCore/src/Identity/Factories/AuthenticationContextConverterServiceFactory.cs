/*
 * Supplies the context converter used by Authorization.Converter; each Create call builds a new
 * UserContextAuthenticationContextConverterService instance.
 */
using Dalvovia.RalreRa.Core.Identity.Interfaces;
using Dalvovia.RalreRa.Core.Identity.Services;

namespace Dalvovia.RalreRa.Core.Identity.Factories
{
    internal static class AuthenticationContextConverterServiceFactory
    {
        public static IAuthenticationContextConverterService Create()
        {
            return new UserContextAuthenticationContextConverterService();
        }
    }
}
