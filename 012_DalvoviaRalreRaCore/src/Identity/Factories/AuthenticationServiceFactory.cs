using Dalvovia.RalreRa.Core.Identity.Interfaces;
using Dalvovia.RalreRa.Core.Identity.Services;

namespace Dalvovia.RalreRa.Core.Identity.Factories
{
    /// <summary>
    /// Returns the concrete type so Authentication.InternalCurrent can reach members that are not
    /// on the interface.
    /// </summary>
    internal static class AuthenticationServiceFactory
    {
        /// <summary>
        /// Create the authentication service.
        /// </summary>
        /// <returns>The instance of the respective authentication service.</returns>
        internal static UserContextAuthenticationService Create()
        {
            // A new instance per call, so callers must not rely on shared state between services.
            return new UserContextAuthenticationService();
        }
    }
}
