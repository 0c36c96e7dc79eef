/*
 * Guards user role creation with one privilege rule, checked through the RuleValidator that
 * ActionRuleBase builds.
 */
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.UserRole
{
    /// <summary>
    /// Special validatiom rule for the CreateUserRole action.
    /// </summary>
    internal class CreateUserRoleActionRule : ActionRuleBase
    {
        /// <summary>
        /// Both privilege names are passed to one rule.
        /// </summary>
        public CreateUserRoleActionRule() : base(new IValidationRule[]
        {
            new RequirePrivilegeValidationRule("VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR")
        })
        {
        }
    }
}
