/*
 * Combines several validation rules into one. Validate hands the same context to each rule in list
 * order, then reports valid only when every rule's IsValid is true afterwards. Because it also
 * implements IValidationRule, a validator can sit inside another validator's Rules.
 */
using Dalvovia.RalreRa.Business.Validation.Rules;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalvovia.RalreRa.Business.Validation
{
    /// <summary>
    /// Implementation of <see cref="IRuleValidator"/> interface.
    /// </summary>
    public class RuleValidator : IRuleValidator, IValidationRule
    {
        public RuleValidator()
        {
            this.Rules = new List<IValidationRule>();
        }

        public RuleValidator(IValidationRule rule)
        {
            if (rule == null) throw new ArgumentNullException(nameof(rule));

            this.Rules = new List<IValidationRule>(new[] { rule });
        }

        public RuleValidator(IList<IValidationRule> rules)
        {
            if (rules == null) throw new ArgumentNullException(nameof(rules));

            // Copies the caller's list, so later changes to that list do not alter this validator.
            this.Rules = new List<IValidationRule>(rules);
        }

        /// <summary>
        /// Gets the <see cref="IValidationRule"/> items defined for this validator.
        /// </summary>
        public IList<IValidationRule> Rules { get; }

        /// <summary>
        /// True for an empty Rules list, since All over no items is true.
        /// </summary>
        public bool IsValid => this.Rules.All(r => r.IsValid);

        public bool Validate(IValidationContext context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            foreach (IValidationRule rule in Rules)
            {
                rule.Validate(context);
            }
            return IsValid;
        }
    }
}
