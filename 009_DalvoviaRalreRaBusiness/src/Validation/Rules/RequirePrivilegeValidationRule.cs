/*
 * The rule's own check fails for every context, so any pass it gives depends on how the
 * PrivilegeValidationRule base treats the privileges it is built with. The constructor cleans the
 * privilege list before the base receives it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Business.Validation.Rules.Base;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    public sealed class RequirePrivilegeValidationRule : PrivilegeValidationRule
    {
        public RequirePrivilegeValidationRule(params string[] allowedPrivileges) : base(nameof(RequirePrivilegeValidationRule), ValidateAllowedPrivileges(allowedPrivileges)) { }
        protected override bool IsRuleValid(IValidationContext context, out Func<Exception> createValidationException)
        {
            createValidationException = () =>
            {
                return new NotEnoughPrivilegesException(String.Empty);
            };
            return false;
        }

        /// <summary>
        /// Drops null and empty names and duplicates; for example {"A", "", "A", null} becomes
        /// {"A"}. A null input, or a list left empty after filtering, throws, so the base never
        /// receives an empty list.
        /// </summary>
        private static IEnumerable<string> ValidateAllowedPrivileges(IEnumerable<string> allowedPrivileges)
        {
            if (allowedPrivileges == null)
            {
                throw new ArgumentNullException("allowedPrivileges");
            }

            List<string> allowedPrivilegesList = allowedPrivileges.Where(x => !String.IsNullOrEmpty(x)).Distinct().ToList();
            if (!allowedPrivilegesList.Any())
            {
                throw new ArgumentException("At least one privilege is expected.", "allowedPrivileges");
            }

            return allowedPrivilegesList;
        }
    }
}
