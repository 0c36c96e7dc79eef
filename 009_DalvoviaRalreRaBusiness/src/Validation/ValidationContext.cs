using Dalvovia.RalreRa.Core;
using System;
using System.Security.Claims;

namespace Dalvovia.RalreRa.Business.Validation
{
    /// <summary>
    /// Implementation of <see cref="IValidationContext"/> interface.
    /// </summary>
    public class ValidationContext : IValidationContext
    {
        /// <summary>
        /// Resource may be null here; the rules reject a null resource when they validate.
        /// </summary>
        private object _resource;

        /// <summary>
        /// Initializes a new instance of <see cref="ValidationContext"/> class with specified <paramref name="resource"/>, <paramref name="user"/>, <paramref name="userContext"/> and exception flag.
        /// </summary>
        /// <param name="resource">The Resource object to associate.</param>
        /// <param name="user">The ClaimsPrincipal object to associate.</param>
        /// <param name="userContext">The <see cref="IUserContext"/> object that represents the current security context information of RalreRa platform.</param>
        /// <param name="throwException">Flag indicating whether an exception should be thrown if the rule is violated.</param>
        public ValidationContext(object resource, ClaimsPrincipal user, IUserContext userContext, bool throwException, bool enableVerboseLogging = true)
        {
            _resource = resource;
            // User and userContext are required; only resource may be null.
            User = user ?? throw new ArgumentNullException(nameof(user));
            UserContext = userContext ?? throw new ArgumentNullException(nameof(userContext));
            // When false, rules report a violation through their return value and IsValid instead
            // of throwing.
            ThrowException = throwException;
            EnableVerboseLogging = enableVerboseLogging;
        }

        /// <summary>
        /// Gets a flag indicating whether an exception should be thrown if the rule is violated.
        /// </summary>
        public bool ThrowException { get; }

        /// <summary>
        /// Lets callers turn off detailed logging of rule outcomes.
        /// </summary>
        public bool EnableVerboseLogging { get; }

        /// <inheritdoc/>
        public ClaimsPrincipal User { get; }

        /// <inheritdoc/>
        public IUserContext UserContext { get; }

        /// <inheritdoc/>
        public object Resource => _resource;
    }
}
