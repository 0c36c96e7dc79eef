using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.OutputFormat
{
    /// <summary>
    /// Performing a specific set of validations on outputformat update.
    /// </summary>
    internal class UpdateOutputFormatActionRule : ActionRuleBase
    {
        /// <summary>
        /// Updating an output format has the same privilege-only check as creating and deleting
        /// one.
        /// </summary>
        public UpdateOutputFormatActionRule() :
            base(new IValidationRule[]
                 {
                     new RequirePrivilegeValidationRule("VPRIVILEGEOUTPUTFORMATSMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR"),
                 })
        {
        }
    }
}
