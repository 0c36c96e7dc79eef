using System.Security.Claims;

using Dalvovia.RalreRa.Core.Identity.Interfaces;
using Dalvovia.RalreRa.Core.Identity.Services;

namespace Dalvovia.RalreRa.Core.Identity.Factories
{
    /// <summary>
    /// Factory class for <see cref="IClaimsConverterService"/>
    /// </summary>
    internal static class ClaimsConverterServiceFactory
    {
        /// <summary>
        /// Creates a new <see cref="IClaimsConverterService" />.
        /// </summary>
        /// <returns>The new <see cref="IClaimsConverterService" />.</returns>
        internal static IClaimsConverterService Create()
        {
            // A new converter on every call; nothing is cached or shared between callers.
            return new UserContextClaimsConverterService();
        }
    }
}
