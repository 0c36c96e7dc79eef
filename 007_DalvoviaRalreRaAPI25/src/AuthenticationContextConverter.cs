using System;
using System.Security.Claims;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.RalreRa.BorderControl;

namespace Dalvovia.RalreRa.API25
{
    /// <summary>Converts authentication properties objects for specific IIS implementation into properties that can be used in the authenticationcontext.</summary>
    /// <example>A specific implementation that converts the CurrentPrincipal into a ClaimsPrincipal.</example>
    /// <remarks>This class is only relevant for implementations, e.g. plugins such as Dalvovia.RalreRa.LogicalScope.Authentication.</remarks>
    public class AuthenticationContextConverter : APIClass, IAuthenticationContextConverter25WithAC
    {
        /// <summary>Instantiate a AuthenticationContextConverter</summary>
        public AuthenticationContextConverter() : base(false)
        {
           
        }

        /// <summary>Initializes the instance from the call context as well as returns the ClaimsPrincipal and modifies the authenticationContext as required.</summary>
        /// <param name="authenticationContext">[optional] current authentication context, use a empty string when creating a fresh context.</param>
        public ClaimsPrincipal InitializeFromAuthenticationContext(ref string authenticationContext)
        {
            // MethodEnter and MethodExit are paired through finally so the exit is logged even
            // when the conversion throws.
            var tt = LogService.MethodEnter(true);
            try
            {
                // authenticationContext is passed by ref so a fresh context created from an empty
                // string flows back to the caller.
                return Contract.InitializeFromAuthenticationContext(ref authenticationContext);
            }
            catch (Exception exc)
            {
                // Errors are logged before wrapping because the caller receives only the
                // RalreRaException.
                LogService.ErrorException(null, exc);
                throw new RalreRaException(exc);
            }
            finally
            {
                LogService.MethodExit(tt);
            }
        }
    }
}
