using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Folder
{
    /// <summary>
    /// Performing a specific set of validations on MoveFolder.
    /// </summary>
    internal class MoveFolderActionRule : ActionRuleBase
    {
        /// <summary>
        /// Moving a folder only requires it to be writable.
        /// </summary>
        public MoveFolderActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
