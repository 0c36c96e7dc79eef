/*
 * Denies access to component content that is checked out, with an opt-in exception for the user
 * who holds the check-out. IsRuleValid picks a branch by resource type, logs the outcome, and
 * returns the verdict together with a factory for the exception that describes the denial. The
 * rule name and the excluded privileges go to the PrivilegeValidationRule base.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using System;
using System.Linq;
using Dalvovia.RalreRa.Business.Validation.Rules.Base;

namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    /// <summary>
    /// Deny validation rule that validates resources that are checked-out.
    /// </summary>
    public sealed class DenyCheckedOutValidationRule : PrivilegeValidationRule
    {
        /// <summary>
        /// When true, a check-out held by the requesting user does not deny access; a check-out by
        /// anyone else still does.
        /// </summary>
        public bool AllowCurrentUser { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DenyCheckedOutValidationRule"/> class with optional exception privileges as parameters.
        /// </summary>
        /// <param name="allowCurrentUser">The flag that allows the current user to access the resource anyway.</param>
        /// <param name="excludePrivileges">Privileges excluded from this rule.</param>
        public DenyCheckedOutValidationRule(bool allowCurrentUser, params string[] excludePrivileges) : base("DenyCheckedOutValidationRule", excludePrivileges)
        {
            AllowCurrentUser = allowCurrentUser;
        }

        /// <inheritdoc/>
        protected override bool IsRuleValid(IValidationContext context, out Func<Exception> createValidationException)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (context.UserContext == null) throw new ArgumentNullException(nameof(context), "UserContext is null.");
            if (context.Resource == null) throw new ArgumentNullException(nameof(context), "Resource is null.");
            
            // Logical and version-level objects are denied outright, with no check-out lookup.
            if (context.Resource is ComponentLogical logical)
            {
                return ThrowInvalidOperation(logical.ObjectName, out createValidationException);
            }

            if (context.Resource is ComponentVersionObject versionObject)
            {
                return ThrowInvalidOperation(versionObject.Logical.ObjectName, out createValidationException);
            }

            if (context.Resource is ComponentObject componentObject)
            {
                // Both fields are read from the language level: the CHECKED-OUT element must equal
                // exactly "TRUE" to count, and FISHCHECKEDOUTBY holds the holder, whose element is
                // compared with the current UserId.
                var isCheckedOut = componentObject.Language.FieldValues["CHECKED-OUT"].ToString(IshValueType.element) == "TRUE";
                var checkedOutBy = (CardFieldValue)componentObject.Language.FieldValues["FISHCHECKEDOUTBY"];
                var isCheckedOutByCurrentUser = !checkedOutBy.IsEmpty() && checkedOutBy.Value.Element == context.UserContext.UserId;

                // The factory picks the exception by holder: the same-user exception when the
                // caller holds the check-out, otherwise one naming the object and the holder.
                createValidationException = () =>
                {
                    if (isCheckedOutByCurrentUser)
                    {
                        return new LngIsCheckedOutBySameUserException();
                    }

                    else
                    {
                        return new LngIsCheckedOutException(componentObject.ObjectName, checkedOutBy.ToString());
                    }
                };

                // Example: checked out by the caller with AllowCurrentUser true gives true;
                // checked out by another user gives false whatever the flag; not checked out gives
                // true.
                var isValid = !isCheckedOut || (AllowCurrentUser && isCheckedOutByCurrentUser);
                LogService.Trace(
                    isValid ? "{ruleName}: access has been granted to the object '{objectName}'." : "{ruleName}: access was denied for the object '{objectName}'.",
                    "DenyCheckedOutValidationRule", componentObject.ObjectName);

                return isValid;
            }

            throw new ArgumentException($"A {nameof(context.Resource)} of type '{context.Resource.GetType()}' is not supported by rule '{"DenyCheckedOutValidationRule"}'.", nameof(context));
        }

        /// <summary>
        /// Logs a denial, sets a factory for a plain InvalidOperationException and returns false;
        /// it does not throw by itself.
        /// </summary>
        private bool ThrowInvalidOperation(string objectName, out Func<Exception> createValidationException)
        {
            LogService.Trace("{ruleName}: access was denied for the object '{objectName}'.",
                "DenyCheckedOutValidationRule", objectName);

            createValidationException = () => new System.InvalidOperationException();

            return false;
        }
    }
}
