using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication
{
    /// <summary>
    /// Performing a specific set of validations on Publication Version Delete Partial action.
    /// </summary>
    internal class DeletePartialPublicationVersionActionRule : ActionRuleBase
    {
        /// <summary>
        /// The partial delete of a version also denies released objects, passing true to the
        /// released rule.
        /// </summary>
        public DeletePartialPublicationVersionActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule(),
                     new DenyReleasedValidationRule(true)
                 })
        {
        }
    }
}
