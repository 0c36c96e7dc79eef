/*
 * Guards user group creation with one privilege rule, checked through the RuleValidator that
 * ActionRuleBase builds over its read-only Rules.
 */
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.UserGroup
{
    /// <summary>
    /// Special validatiom rule for the CreateUserGroup action.
    /// </summary>
    internal class CreateUserGroupActionRule : ActionRuleBase
    {
        /// <summary>
        /// Both privilege names are passed to one rule.
        /// </summary>
        public CreateUserGroupActionRule() : base(new IValidationRule[]
        {
            new RequirePrivilegeValidationRule("VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR")
        })
        {
        }
    }
}
