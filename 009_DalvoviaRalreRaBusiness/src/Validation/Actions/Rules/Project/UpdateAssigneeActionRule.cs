using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Project
{
    /// <summary>
    /// Performing a specific set of validations on Project Assignee Update action.
    /// </summary>
    internal class UpdateAssigneeActionRule : ActionRuleBase
    {
        /// <summary>
        /// The user name rule takes an empty string as its first argument, followed by the two
        /// privileges. It is followed by the read-only and released checks.
        /// </summary>
        public UpdateAssigneeActionRule() :
            base(new IValidationRule[]
                 {
                     new RequireUserNameValidationRule(string.Empty,"VPRIVILEGEPROJECTMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR"),
                     new DenyReadOnlyValidationRule(),
                     new DenyReleasedValidationRule()
                 })
        {
        }
    }
}
