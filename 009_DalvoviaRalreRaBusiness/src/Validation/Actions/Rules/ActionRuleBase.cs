using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules
{
    /// <summary>
    /// Provides a base class for validation rules on object or folder actions.
    /// </summary>
    public abstract class ActionRuleBase : IRuleValidator, IValidationRule
    {
        private readonly IRuleValidator _ruleValidator;

        /// <summary>
        /// Initializes a new object of our validation rule class.
        /// </summary>
        /// <param name="rules">List of validation rules that need to be checked.</param>
        protected ActionRuleBase(IList<IValidationRule> rules)
        {
            // The list passed in is wrapped rather than copied, so later changes the caller makes
            // to it still show through Rules.
            Rules = new ReadOnlyCollection<IValidationRule>(rules);
            // All validation is delegated to a RuleValidator built over the same read-only rule
            // list.
            _ruleValidator = new RuleValidator(Rules);
        }

        /// <inheritdoc />
        public IList<IValidationRule> Rules { get; }

        /// <inheritdoc />
        public virtual bool IsValid => _ruleValidator.IsValid;

        /// <inheritdoc />
        public virtual bool Validate(IValidationContext context)
        {
            return _ruleValidator.Validate(context);
        }
    }
}
