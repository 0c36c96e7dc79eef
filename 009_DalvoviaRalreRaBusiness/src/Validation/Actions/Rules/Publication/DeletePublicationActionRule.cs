using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication
{
    /// <summary>
    /// Performing a specific set of validations on Publication Delete action.
    /// </summary>
    internal class DeletePublicationActionRule : ActionRuleBase
    {
        /// <summary>
        /// Full publication delete denies read-only and released objects, with the released rule
        /// built with true.
        /// </summary>
        public DeletePublicationActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule(),
                     new DenyReleasedValidationRule(true)
                 })
        {
        }
    }
}
