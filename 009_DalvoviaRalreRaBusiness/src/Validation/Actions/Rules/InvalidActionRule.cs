using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules
{
    /// <summary>
    /// For some reason we are incapable to detect a rule. We want our code to be fail-safe and that is why we return the InvalidRule.
    /// If we don't do that, automatically rules are marked as valid and a lack is introduced.
    /// </summary>
    internal class InvalidActionRule : IValidationRule
    {
        /// <summary>
        /// This is a fail-closed default: an unrecognised rule always reports invalid, whatever the
        /// context.
        /// </summary>
        public bool IsValid => false;

        public bool Validate(IValidationContext context)
        {
            return false;
        }
    }
}
