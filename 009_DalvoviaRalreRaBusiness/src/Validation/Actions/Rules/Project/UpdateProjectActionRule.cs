using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Project
{
    /// <summary>
    /// Performing a specific set of validations on Project Update action.
    /// </summary>
    internal class UpdateProjectActionRule : ActionRuleBase
    {
        /// <summary>
        /// Updating a project checks privilege and read-only state, but not released state.
        /// </summary>
        public UpdateProjectActionRule() :
            base(new IValidationRule[]
                 {
                     new RequirePrivilegeValidationRule("VPRIVILEGEPROJECTMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR"),
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
