/*
 * Guards user role deletion with one privilege rule, checked through the RuleValidator that
 * ActionRuleBase builds.
 */
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.UserRole
{
    /// <summary>
    /// Special validatiom rule for the DeleteUserRole action.
    /// </summary>
    internal class DeleteUserRoleActionRule : ActionRuleBase
    {
        /// <summary>
        /// Same privilege pair as the create and update rules.
        /// </summary>
        public DeleteUserRoleActionRule() : base(new IValidationRule[]
        {
            new RequirePrivilegeValidationRule("VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR"),
        })
        {
        }
    }
}
