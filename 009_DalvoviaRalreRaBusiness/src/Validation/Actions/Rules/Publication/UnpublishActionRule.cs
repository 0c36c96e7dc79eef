using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication
{
    /// <summary>
    /// Performing a specific set of validations on Publication Unpublish action.
    /// </summary>
    internal class UnpublishActionRule : ActionRuleBase
    {
        /// <summary>
        /// Unpublish needs the object to be writable and also already deployed.
        /// </summary>
        public UnpublishActionRule() :
            base(new IValidationRule[]
            {
                new DenyReadOnlyValidationRule(),
                new RequireIsDeployedValidationRule()
            })
        {
        }
    }
}
