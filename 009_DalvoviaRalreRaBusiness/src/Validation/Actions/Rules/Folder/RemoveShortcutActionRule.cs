using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Folder
{
    /// <summary>
    /// Performing a specific set of validations on folder RemoveShortcut.
    /// </summary>
    internal class RemoveShortcutActionRule : ActionRuleBase
    {
        /// <summary>
        /// Removing a shortcut only requires the folder to be writable.
        /// </summary>
        public RemoveShortcutActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
