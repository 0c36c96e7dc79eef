/*
 * Base for services that read the per-call user context. Access to UserContext first checks the
 * calling principal. It throws PrincipalException when none is present and IdentityException when
 * Authorization.ClaimsConverter rejects it. IsUserContextIdentityValid runs the same two checks
 * but reports false instead of throwing. Format settings are read from the repository context with
 * no identity check.
 */
using System.Security.Claims;
using Dalvovia.RalreRa.Core.Identity.Exceptions;

namespace Dalvovia.RalreRa.Core.Identity.Services.Base
{
    internal class BaseUserContextPrincipalService
    {
        #region Public properties
        protected IUserContext UserContext
        {
            get
            {
                // Allow public Identity.Authentication process without Identity.Authorization check
                var contextType = RepositoryContext.UserContext.GetType();
                // A context whose type is not exactly UserContext but derives directly from
                // ReadOnlyUserContext skips the principal check, so authentication can run before
                // any identity exists.
                if (contextType != typeof(UserContext) && contextType.BaseType == typeof(ReadOnlyUserContext))
                {
                    return RepositoryContext.UserContext;
                }
                GuardIdentity();
                return RepositoryContext.UserContext;
            }
        }

        protected IRepositoryContext RepositoryContext => CallContext.RepositoryContext;
        protected IRepositoryFormatSettings FormatSettings => RepositoryContext.FormatSettings;
        #endregion

        private void GuardIdentity()
        {
            var principal = ClaimsPrincipal;
            if (principal == null)
            {
                throw new PrincipalException();
            }
            if (!Authorization.ClaimsConverter.ValidatePrincipal(principal))
            {
                throw new IdentityException();
            }
        }

        protected bool IsUserContextIdentityValid
        {
            get
            {
                var principal = ClaimsPrincipal;
                return (principal != null && Authorization.ClaimsConverter.ValidatePrincipal(principal));
            }
        }

        private ClaimsPrincipal ClaimsPrincipal => CallContext.RepositoryContext?.User;
    }
}
