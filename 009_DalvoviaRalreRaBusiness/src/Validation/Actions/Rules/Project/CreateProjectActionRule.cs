using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Project
{
    /// <summary>
    /// Performing a specific set of validations on Project Create action.
    /// </summary>
    internal class CreateProjectActionRule : ActionRuleBase
    {
        /// <summary>
        /// Creating a project needs only project management or system administrator privilege.
        /// </summary>
        public CreateProjectActionRule() :
            base(new IValidationRule[]
                 {
                     new RequirePrivilegeValidationRule("VPRIVILEGEPROJECTMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR")
                 })
        {
        }
    }
}
