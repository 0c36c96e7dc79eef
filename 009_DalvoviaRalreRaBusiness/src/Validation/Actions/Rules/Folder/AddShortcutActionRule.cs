using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Folder
{
    /// <summary>
    /// Performing a specific set of validations on folder AddShortcut.
    /// </summary>
    internal class AddShortcutActionRule : ActionRuleBase
    {
        /// <summary>
        /// Adding a shortcut only requires the folder to be writable.
        /// </summary>
        public AddShortcutActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
