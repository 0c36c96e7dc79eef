using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.OutputFormat
{
    /// <summary>
    /// Performing a specific set of validations on outputformat create.
    /// </summary>
    internal class CreateOutputFormatActionRule : ActionRuleBase
    {
        /// <summary>
        /// Creating an output format needs output format management or system administrator
        /// privilege only.
        /// </summary>
        public CreateOutputFormatActionRule() :
            base(new IValidationRule[]
                 {
                     new RequirePrivilegeValidationRule("VPRIVILEGEOUTPUTFORMATSMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR")
                 })
        {
        }
    }
}
