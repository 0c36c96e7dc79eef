using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Folder
{
    /// <summary>
    /// Performing a specific set of validations on folder create.
    /// </summary>
    internal class CreateFolderActionRule : ActionRuleBase
    {
        /// <summary>
        /// Creating a folder only requires the target to be writable.
        /// </summary>
        public CreateFolderActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
