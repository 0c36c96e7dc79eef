/*
 * Guards user role updates with one privilege rule, checked through the RuleValidator that
 * ActionRuleBase builds.
 */
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.UserRole
{
    /// <summary>
    /// Special validatiom rule for the UpdateUserRole action.
    /// </summary>
    internal class UpdateUserRoleActionRule : ActionRuleBase
    {
        /// <summary>
        /// Same privilege pair as the create and delete rules.
        /// </summary>
        public UpdateUserRoleActionRule() : base(new IValidationRule[]
        {
            new RequirePrivilegeValidationRule("VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR"),

        })
        {
        }
    }
}
