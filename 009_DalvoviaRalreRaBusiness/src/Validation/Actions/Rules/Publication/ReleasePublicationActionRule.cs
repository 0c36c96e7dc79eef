using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication
{
    /// <summary>
    /// Performing a specific set of validations on Publication Release action.
    /// </summary>
    internal class ReleasePublicationActionRule : ActionRuleBase
    {
        /// <summary>
        /// Release only blocks read-only objects; released state is not checked here.
        /// </summary>
        public ReleasePublicationActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
