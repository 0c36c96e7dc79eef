using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication
{
    /// <summary>
    /// Performing a specific set of validations on Publication Language Delete action.
    /// </summary>
    internal class DeletePublicationLanguageActionRule : ActionRuleBase
    {
        /// <summary>
        /// Language delete uses the released rule with no argument, unlike version and full delete,
        /// which pass true.
        /// </summary>
        public DeletePublicationLanguageActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule(),
                     new DenyReleasedValidationRule()
                 })
        {
        }
    }
}
