using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;
using System;
using Dalvovia.RalreRa.Business.Validation.Rules.Base;

namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    /// <summary>
    /// Deny validation rule that validates resources that assigned to a released publication.
    /// </summary>
    public class DenyReleasedPublicationValidationRule : PrivilegeValidationRule
    {
        /// <summary>
        /// Initializes a new instance of <see cref="DenyReleasedPublicationValidationRule"/> with specified <paramref name="errorReason"/> and optional exception privileges.
        /// </summary>
        /// <param name="errorReason">The value that hints why the released publication isn't allowed.</param>
        /// <param name="excludePrivileges">Privileges excluded from this rule.</param>
        public DenyReleasedPublicationValidationRule(string errorReason, params string[] excludePrivileges) : base("DenyReleasedPublicationValidationRule", excludePrivileges)
        {
            ErrorReason = errorReason;
        }
        
        public string ErrorReason { get; }

        /// <inheritdoc/>
        protected override bool IsRuleValid(IValidationContext context, out Func<Exception> createValidationException)
        {
            // Unlike the other rules, this one does not check context for null first, so a null
            // context fails on the property access.
            if (context.Resource == null) throw new ArgumentNullException(nameof(context.Resource));

            var resource = context.Resource;

            // Only component objects are supported; other types are rejected as a usage error.
            if (!(resource is ComponentObject component))
            {
                throw new ArgumentException($"{nameof(context.Resource)} of type {context.Resource.GetType()} is not supported. It must implement {nameof(ComponentObject)}.");
            }
            
            createValidationException = () => new ObjectInReleasedPublicationException(component.ObjectName, ErrorReason);
            // Invalid when the component is used in any released publication output.
            return !component.InReleasedPublicationOutput();
        }
    }
}
