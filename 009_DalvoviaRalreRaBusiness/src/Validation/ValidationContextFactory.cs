/*
 * Creates the context that rules receive; resource may be null here, but a null user or
 * userContext makes the constructor throw ArgumentNullException.
 */
using Dalvovia.RalreRa.Core;
using System.Security.Claims;

namespace Dalvovia.RalreRa.Business.Validation
{
    /// <inheritdoc/>
    public class ValidationContextFactory : IValidationContextFactory
    {
        ///<inheritdoc/>
        public IValidationContext CreateContext(object resource, ClaimsPrincipal user, IUserContext userContext, bool throwException, bool enableLogging = true)
        {
             return new ValidationContext(resource, user, userContext, throwException, enableLogging);
        }
    }
}
