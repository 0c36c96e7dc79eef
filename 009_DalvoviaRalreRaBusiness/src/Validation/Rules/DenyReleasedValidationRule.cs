/*
 * Holds two deny rules. DenyReleasedValidationRule rejects work on released content: IsRuleValid
 * resolves the resource type and returns whether it is still open, together with a factory for an
 * ObjectIsReleasedException or InvalidOperationException, leaving privilege exclusions to the
 * PrivilegeValidationRule base. DenyUserNameValidationRule blocks an operation aimed at the
 * requesting user's own account, records the outcome in IsValid and throws only when the context
 * requests it.
 */
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ProjectObjects;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using System;
using Dalvovia.RalreRa.Business.Helpers.DocumentObject;
using Dalvovia.RalreRa.Business.Validation.Rules.Base;

namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    using Project = Dalvovia.RalreRa.Components.ProjectObjects.Project;
    using User = Dalvovia.RalreRa.Components.User;
    /// <summary>
    /// Deny validation rule that validates resources that are released.
    /// </summary>
    public sealed class DenyReleasedValidationRule : PrivilegeValidationRule
    {
        /// <summary>
        /// False unless set by the second constructor; it decides whether publication objects and
        /// outputs are judged by their version's release flag or by their own status.
        /// </summary>
        private readonly bool _checkVersionLevel;

        /// <summary>
        /// Initializes a new instance of the <see cref="DenyReleasedValidationRule"/> class with optional exception privileges.
        /// </summary>
        /// <param name="excludePrivileges">Privileges excluded from this rule.</param>
        public DenyReleasedValidationRule(params string[] excludePrivileges) : base("DenyReleasedValidationRule", excludePrivileges)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DenyReleasedValidationRule"/> class with switch to validate the version object, instead of publication object, and optional exception privileges.
        /// </summary>
        /// <param name="checkVersionLevel">The checks have to be executed in version level or publication level.</param>
        /// <param name="excludePrivileges">Privileges excluded from this rule.</param>
        public DenyReleasedValidationRule(bool checkVersionLevel, params string[] excludePrivileges) : this(excludePrivileges)
        {
            // Chains to the first constructor, so both set the rule name and exclusions the same
            // way.
            _checkVersionLevel = checkVersionLevel;
        }

        /// <inheritdoc/>
        protected override bool IsRuleValid(IValidationContext context, out Func<Exception> createValidationException)
        {
            // Type checks run in order and the first match returns, so a resource fitting several
            // types takes the earliest branch.
            if (context.Resource == null) throw new ArgumentNullException(nameof(context), "Resource is null.");

            var resource = context.Resource;

            if (resource is PublicationOutputObject publicationOutputObject)
            {
                // Example: an output whose version is released returns false here even when the
                // output's own status is not released.
                if (_checkVersionLevel)
                {
                    createValidationException = () => new ObjectIsReleasedException(publicationOutputObject.Version.ObjectName);
                    return !publicationOutputObject.Version.IsReleased;
                }

                createValidationException = () => new ObjectIsReleasedException(publicationOutputObject.ObjectName);
                // At publication level the output counts as released only when its status element
                // equals "VPUBSTATUSRELEASED"; any other status passes.
                return publicationOutputObject.PublicationOutput.Status.Value.Element != "VPUBSTATUSRELEASED";
            }

            if (resource is ComponentObject componentObject)
            {
                createValidationException = () => new ObjectIsReleasedException(componentObject.ObjectName);
                // Components defer to StatusTypeObject; only the Released status type denies.
                return new StatusTypeObject(componentObject).CurrentStatusType != StatusType.Released;
            }
            
            if (resource is PublicationObject publicationObject)
            {
                if (_checkVersionLevel)
                {
                    createValidationException = () => new ObjectIsReleasedException(publicationObject.Version.ObjectName);
                    return !publicationObject.Version.IsReleased;
                }

                // Without version-level checking a publication object is always denied.
                createValidationException = () => new InvalidOperationException();
                return false;
            }

            // Logical objects are always denied, with a plain InvalidOperationException.
            if (resource is ComponentLogical || resource is PublicationLogical)
            {
                createValidationException = () => new InvalidOperationException();
                return false;
            }
            
            // Projects and project assignees share HandleProject, an assignee being judged by its
            // project.
            if (resource is Project project)
            {
                return HandleProject(project, out createValidationException);
            }

            if (resource is ProjectAssigneeObject projectAssigneeObject)
            {
                return HandleProject(projectAssigneeObject.Project, out createValidationException);
            }

           
            // Any other resource type throws instead of returning a verdict.
            throw new ArgumentException($"A {nameof(context.Resource)} of type '{context.Resource.GetType()}' is not supported by rule '{"DenyReleasedValidationRule"}'.", nameof(context));
        }

        private static bool HandleProject(Project project, out Func<Exception> createValidationException)
        {
            createValidationException = () => new ObjectIsReleasedException(project.ObjectName);
            // Only a project status of "VPROJECTSTATUSCLOSED" denies; if the cast value or its
            // Value is null, the comparison is true and the project passes.
            return ((LOVFieldValue)project.FieldValues["FISHPROJECTSTATUS"])?.Value?.Element != "VPROJECTSTATUSCLOSED";
        }
    }

    /// <summary>
    /// Deny validation rule that denies the operation on the current user.
    /// </summary>
    public sealed class DenyUserNameValidationRule : IValidationRule
    {
        private static readonly ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create(null);

        /// <summary>
        /// Message for the RalreRaInvalidOperationException raised when the rule fails and
        /// exceptions are requested.
        /// </summary>
        public string ErrorReason { get; }

        /// <summary>
        /// Initializes a new instance of <see cref="DenyUserNameValidationRule"/> with specified <paramref name="errorReason"/>.
        /// </summary>
        /// <param name="errorReason">The value that hints why the deletion user isn't allowed.</param>
        public DenyUserNameValidationRule(string errorReason)
        {
            ErrorReason = errorReason;
        }

        /// <inheritdoc/>
        public bool IsValid { get; private set; }

        /// <inheritdoc/>
        public bool Validate(IValidationContext context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (context.Resource == null) throw new ArgumentNullException(nameof(context), "Resource is null.");

            if (!(context.Resource is User user))
            {
                throw new ArgumentException($"A {nameof(context.Resource)} of type '{context.Resource.GetType()}' is not supported by rule '{"DenyUserNameValidationRule"}'.", nameof(context));
            }
            
            // Compares card ids rather than names: the target user fails only when its CardId
            // equals the caller's UserCardId from the context.
            IsValid = user.CardId != context.UserContext.UserCardId;

            LogService.Trace(IsValid ? "{ruleName}: validation succeed for the user '{user.Name}'." : "{ruleName}: validation failed for the user '{user.Name}'.", "DenyUserNameValidationRule", user.Name);

            // With ThrowException false a self-targeted operation only yields false.
            if (!IsValid && context.ThrowException)
            {
                throw new RalreRaInvalidOperationException(ErrorReason);
            }

            return IsValid;
        }
    }
}
