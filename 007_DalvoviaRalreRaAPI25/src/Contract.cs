/*
 * Forwards authentication-context setup to the BorderControl layer and prepares the per-call
 * repository context for a principal. InitializeThread and the one-argument overload both end in
 * the two-argument InitializeCallContext. That method falls back to the thread principal, returns
 * early when the current context already holds that principal, and otherwise creates a context
 * with the Constants formats.
 */
using System.Security.Claims;
using System.Threading;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.API25
{
    public static class Contract
    {
        /// <summary>
        /// The string is passed by reference, so the BorderControl call can replace the caller's
        /// variable.
        /// </summary>
        public static ClaimsPrincipal InitializeFromAuthenticationContext(ref string authenticationContext)
        {
            return Dalvovia.RalreRa.BorderControl.Contract.InitializeFromAuthenticationContext(ref authenticationContext);
        }

        public static void InitializeThread()
        {
            // With an existing context, its own user is passed, so that context normally stays in
            // place; with none, the thread principal is used.
            InitializeCallContext(CallContext.RepositoryContext?.User);
        }

        public static void InitializeCallContext(ClaimsPrincipal claimsPrincipal = null)
        {
            InitializeCallContext(claimsPrincipal, false);
        }

        public static void InitializeCallContext(ClaimsPrincipal claimsPrincipal, bool alwaysCreate)
        {
            if (claimsPrincipal == null)
            {                
                claimsPrincipal = (ClaimsPrincipal)Thread.CurrentPrincipal;
            }
            if (!alwaysCreate)
            {
                // ClaimsPrincipal compares by reference here, so a different principal object
                // starts a new context even when it holds the same identity.
                if (CallContext.RepositoryContext?.User == claimsPrincipal)
                {
                    // all is ready
                    return;
                }
            }
            RepositoryFormatSettings repositoryFormatSettings = new RepositoryFormatSettings {
                DisplayDateTimeExtendedDateFormat = Constants.DisplayExtendedDateTimeFormat,
                DisplayDateTimeFormat = Constants.DisplayDateTimeFormat,
                InputDateTimeFormat = Constants.InputDateTimeFormat,
                InputShortDateFormat = Constants.InputShortDateFormat,
                MultiValueSeparator = Constants.Separator,
                NumberDecimalSeparator = Constants.NumberDecimalSeparator,
                NumberGroupSeparator = Constants.NumberGroupSeparator
            };
            CallContext.Create(claimsPrincipal, repositoryFormatSettings);
        }
    }
}
