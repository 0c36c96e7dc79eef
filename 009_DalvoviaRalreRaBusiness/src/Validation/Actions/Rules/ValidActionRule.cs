using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules
{
    /// <summary>
    /// Special rule to indicate a rule set is valid.
    /// </summary>
    internal class ValidActionRule : IValidationRule
    {
        /// <summary>
        /// This rule always passes, whatever context it is given.
        /// </summary>
        public bool IsValid => true;

        public bool Validate(IValidationContext context)
        {
            return true;
        }
    }
}
