using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Project
{
    /// <summary>
    /// Performing a specific set of validations on Project Assignee Create action.
    /// </summary>
    internal class CreateAssigneeActionRule : ActionRuleBase
    {
        /// <summary>
        /// Needs project management or system administrator privilege, then a writable, unreleased
        /// project.
        /// </summary>
        public CreateAssigneeActionRule() :
            base(new IValidationRule[]
                 {
                     new RequirePrivilegeValidationRule("VPRIVILEGEPROJECTMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR"),
                     new DenyReadOnlyValidationRule(),
                     new DenyReleasedValidationRule()
                 })
        {
        }
    }
}
