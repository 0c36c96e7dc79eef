using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication
{
    /// <summary>
    /// Performing a specific set of validations on Publication Delete Partial action.
    /// </summary>
    internal class DeletePartialPublicationActionRule : ActionRuleBase
    {
        /// <summary>
        /// Partial delete only checks read-only state; released state is not checked here, unlike
        /// the full delete.
        /// </summary>
        public DeletePartialPublicationActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
