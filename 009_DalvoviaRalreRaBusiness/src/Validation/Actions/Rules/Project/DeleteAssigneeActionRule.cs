using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Project
{
    /// <summary>
    /// Performing a specific set of validations on Project Assignee Delete action.
    /// </summary>
    internal class DeleteAssigneeActionRule : ActionRuleBase
    {
        /// <summary>
        /// Has the same checks as creating an assignee: privilege, then not read-only, then not
        /// released.
        /// </summary>
        public DeleteAssigneeActionRule() :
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
