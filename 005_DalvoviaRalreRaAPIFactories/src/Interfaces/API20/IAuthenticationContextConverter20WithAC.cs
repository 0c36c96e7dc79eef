using System.Security.Claims;
using Dalvovia.RalreRa.API.Interfaces.API20.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API20
{
    /// <summary>
    /// The operations of the API20 AuthenticationContextConverter service that the factory hands out.
    /// </summary>
    public interface IAuthenticationContextConverter20WithAC : IBaseAPI20WithAC
    {
        ClaimsPrincipal InitializeFromAuthenticationContext(ref string authenticationContext);
    }
}
