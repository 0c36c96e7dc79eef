using System.Security.Claims;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 AuthenticationContextConverter service that the factory hands out.
    /// </summary>
    public interface IAuthenticationContextConverter25WithAC : IBaseAPI25WithAC
    {
        ClaimsPrincipal InitializeFromAuthenticationContext(ref string authenticationContext);
    }
}
