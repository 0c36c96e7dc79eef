using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.OutputFormat
{
    /// <summary>
    /// Performing a specific set of validations on outputformat delete.
    /// </summary>
    internal class DeleteOutputFormatActionRule : ActionRuleBase
    {
        /// <summary>
        /// Deleting an output format has the same privilege-only check as creating and updating
        /// one.
        /// </summary>
        public DeleteOutputFormatActionRule() :
            base(new IValidationRule[]
                 {
                     new RequirePrivilegeValidationRule("VPRIVILEGEOUTPUTFORMATSMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR")
                 })
        {
        }
    }
}
