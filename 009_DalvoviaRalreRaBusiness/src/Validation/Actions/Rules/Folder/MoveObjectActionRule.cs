using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Folder
{
    /// <summary>
    /// Performing a specific set of validations on MoveObject.
    /// </summary>
    internal class MoveObjectActionRule : ActionRuleBase
    {
        /// <summary>
        /// Moving an object only requires it to be writable.
        /// </summary>
        public MoveObjectActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
