using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Folder
{
    /// <summary>
    /// Performing a specific set of validations on folder update.
    /// </summary>
    internal class UpdateFolderActionRule : ActionRuleBase
    {
        /// <summary>
        /// Updating a folder only requires it to be writable.
        /// </summary>
        public UpdateFolderActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
