using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Folder
{
    /// <summary>
    /// Performing a specific set of validations on create object(s).
    /// </summary>
    internal class CreateObjectActionRule : ActionRuleBase
    {
        /// <summary>
        /// Creating objects only requires the target to be writable.
        /// </summary>
        public CreateObjectActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
