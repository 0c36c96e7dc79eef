using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Project
{
    /// <summary>
    /// Performing a specific set of validations on Project Delete action.
    /// </summary>
    internal class DeleteProjectActionRule : ActionRuleBase
    {
        /// <summary>
        /// Deleting a project checks privilege and read-only state, but not released state.
        /// </summary>
        public DeleteProjectActionRule() :
            base(new IValidationRule[]
                 {
                     new RequirePrivilegeValidationRule("VPRIVILEGEPROJECTMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR"),
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
