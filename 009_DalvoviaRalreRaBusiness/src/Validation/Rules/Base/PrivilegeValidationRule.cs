/*
 * Grants or denies an action in two steps. A derived rule first reports whether the object is
 * restricted at all, and only when it is restricted are the current user's privileges checked
 * against a configured list. Validate stores the combined outcome in IsValid and, if the context
 * asks for it, throws the rule's own exception or a NotEnoughPrivilegesException. Log severity
 * follows the context's verbose flag: Info or Warn when verbose, Trace otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Business.Validation.Rules.Base {

    /// <summary>
    /// The base class for rules with privileges.
    /// </summary>
    /// <remarks>
    /// Derivatives of this class just need to override the <see cref="IsRuleValid"/> method.
    /// </remarks>
    public abstract class PrivilegeValidationRule : IValidationRule {

        /// <summary>
        /// Holding any single entry is enough to grant access; an empty list means the privilege
        /// check always denies.
        /// </summary>
        private readonly IEnumerable<string> _privileges;

        /// <summary>
        /// As an expression-bodied property, each read calls LogService.Create(null) again rather
        /// than reusing one instance.
        /// </summary>
        private static ILogService DefaultLogService => Dalvovia.Utilities.Logging.LogService.Create(null);

        protected string RuleName { get; }

        protected ILogService LogService { get; }

        /// <summary>
        /// Result of the most recent Validate call; false until Validate first runs.
        /// </summary>
        public bool IsValid { get; private set; }

        protected PrivilegeValidationRule(string ruleName, IEnumerable<string> privileges)
            : this(DefaultLogService, ruleName, privileges) { }

        protected PrivilegeValidationRule(ILogService logService, string ruleName, IEnumerable<string> privileges) {
            LogService = logService ?? throw new ArgumentNullException(nameof(logService));
            RuleName = ruleName;
            // A null list is replaced by an empty array, so the rule denies through the privilege
            // check instead of throwing.
            _privileges = privileges ?? Array.Empty<string>();
        }

        public bool Validate(IValidationContext context) {
           
            if (context == null) {
                throw new ArgumentNullException(nameof(context));
            }
            
            // Used only for log messages here; it is null when UserContext is null.
            var userName = context.UserContext?.UserName;
            // The || short-circuits, so ValidatePrivileges, and its possible throw on a null
            // UserContext, runs only when IsRuleValid returns false.
            IsValid = ValidateRule(userName, context, out var createValidationException) || ValidatePrivileges(userName, context);

            if (!IsValid && context.ThrowException) {
                // When the derived rule supplied no exception factory, the fallback exception
                // carries an empty message.
                throw createValidationException != null ? createValidationException() : new NotEnoughPrivilegesException(string.Empty);
            }

            return IsValid;
        }

        /// <summary>
        /// Validate the rule
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="context">Validation context</param>
        /// <param name="createValidationException">A callback to create a custom exception if there is a requirement to do it</param>
        /// <returns><c>true</c> if the rule is valid; otherwise <c>false</c>.</returns>
        private bool ValidateRule(string userName, IValidationContext context, out Func<Exception> createValidationException) {
            var ruleIsValid = IsRuleValid(context, out createValidationException);
            if (ruleIsValid) {
                LogService.Trace("{rule}: access is granted to {userName} because the object is not restricted by the rule.", RuleName, userName);
            }

            return ruleIsValid;
        }

        /// <summary>
        /// Validate the privileges of the user.
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="context">Validation context</param>
        /// <returns><c>true</c> if the user is valid; otherwise <c>false</c>.</returns>
        private bool ValidatePrivileges(string userName, IValidationContext context) {

            var userContext = context.UserContext;
            var hasPrivileges = _privileges.Any();
            if (!hasPrivileges) {
                if (context.EnableVerboseLogging) {
                    LogService.Warn("{rule}: access is denied for {userName}. There are no particular user privileges allowing to perform an action.", RuleName, userName);
                } else {
                    LogService.Trace("{rule}: access is denied for {userName}. There are no particular user privileges allowing to perform an action.", RuleName, userName);
                }

                return false;
            }

            // This check follows the empty-list branch, so a rule with no privileges denies a null
            // user context without throwing.
            if (userContext == null) {
                throw new ArgumentNullException("context", "UserContext is null.");
            }

            // Returns the first configured privilege the user holds; for a list of "A" and "B"
            // where the user holds only "B", the result is "B" and access is granted.
            var grantedPrivilege = _privileges.FirstOrDefault(userContext.HasPrivilege);
            // A null or empty entry counts as not granted even if HasPrivilege accepted it.
            var userHasPrivileges = !string.IsNullOrEmpty(grantedPrivilege);
            if (context.EnableVerboseLogging) {
                if (userHasPrivileges) {
                    LogService.Info("{rule}: access is granted to {userName} with privilege {grantedPrivilege}.", RuleName, userName, grantedPrivilege);
                } else {
                    LogService.Warn("{rule}: access is denied for {userName}. The user has not one of the privileges: {privileges}.", RuleName, userName, _privileges);
                }
            } else {
                if (userHasPrivileges) {
                    LogService.Trace("{rule}: access is granted to {userName} with privilege {grantedPrivilege}.", RuleName, userName, grantedPrivilege);
                } else {
                    LogService.Trace("{rule}: access is denied for {userName}. The user has not one of the privileges: {privileges}.", RuleName, userName, _privileges);
                }
            }

            return userHasPrivileges;
        }

        protected abstract bool IsRuleValid(IValidationContext context, out Func<Exception> createValidationException);

        /// <summary>
        /// Copies the Value of each entry into a new UniqueStringList; empty input yields an empty
        /// list.
        /// </summary>
        protected static UniqueStringList GetUserRoleLabels(LOVValues lovValues) {
            var userRoles = new UniqueStringList();
            foreach (LOVValue userRole in lovValues) {
                userRoles.Add(userRole.Value);
            }

            return userRoles;
        }

    }

}
