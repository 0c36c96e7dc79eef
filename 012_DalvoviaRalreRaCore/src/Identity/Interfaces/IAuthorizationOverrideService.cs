/*
 * A switch pair: Enable returns a boolean, while Disable returns nothing.
 */
using System.Security.Claims;

namespace Dalvovia.RalreRa.Core.Identity.Interfaces
{
    public interface IAuthorizationOverrideService
    {
        bool Enable();
        void Disable();
    }
}
