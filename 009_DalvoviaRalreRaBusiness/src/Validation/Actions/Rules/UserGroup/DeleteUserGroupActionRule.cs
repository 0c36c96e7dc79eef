/*
 * Guards user group deletion with one privilege rule, checked through the RuleValidator that
 * ActionRuleBase builds over its read-only Rules.
 */
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.UserGroup
{
    /// <summary>
    /// Special validatiom rule for the DeleteUserGroup action.
    /// </summary>
    internal class DeleteUserGroupActionRule : ActionRuleBase
    {
        /// <summary>
        /// Same privilege pair as the create and update rules.
        /// </summary>
        public DeleteUserGroupActionRule() : base(new IValidationRule[]
        {
            new RequirePrivilegeValidationRule("VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR"),
        })
        {
        }
    }
}
