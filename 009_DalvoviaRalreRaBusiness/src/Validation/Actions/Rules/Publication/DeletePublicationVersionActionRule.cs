using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication
{
    /// <summary>
    /// Performing a specific set of validations on Publication Version Delete action.
    /// </summary>
    internal class DeletePublicationVersionActionRule : ActionRuleBase
    {
        /// <summary>
        /// Version delete uses the same checks as full publication delete: deny read-only, deny
        /// released with true.
        /// </summary>
        public DeletePublicationVersionActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule(),
                     new DenyReleasedValidationRule(true)
                 })
        {
        }
    }
}
