using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication
{
    /// <summary>
    /// Special validatiom rule for the CancelPublish action.
    /// </summary>
    internal class CancelPublishActionRule : ActionRuleBase
    {
        /// <summary>
        /// Cancelling is denied when the publication is read-only.
        /// </summary>
        public CancelPublishActionRule() : base(new IValidationRule[]
        {
            new DenyReadOnlyValidationRule(),
        })
        {
        }
    }
}
