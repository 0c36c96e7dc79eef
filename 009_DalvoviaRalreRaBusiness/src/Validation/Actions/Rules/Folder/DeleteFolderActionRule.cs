using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Folder
{
    /// <summary>
    /// Performing a specific set of validations on folder delete.
    /// </summary>
    internal class DeleteFolderActionRule : ActionRuleBase
    {
        /// <summary>
        /// Deleting a folder only requires it to be writable.
        /// </summary>
        public DeleteFolderActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
