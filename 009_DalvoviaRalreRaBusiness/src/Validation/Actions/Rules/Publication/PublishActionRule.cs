using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication
{
    /// <summary>
    /// Performing a specific set of validations on Publication Publish action.
    /// </summary>
    internal class PublishActionRule : ActionRuleBase
    {
        /// <summary>
        /// Publish only blocks read-only objects; it checks no privilege or status.
        /// </summary>
        public PublishActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
