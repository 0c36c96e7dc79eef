/*
 * Guards user group updates with one privilege rule, checked through the RuleValidator that
 * ActionRuleBase builds over its read-only Rules.
 */
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.UserGroup
{
    /// <summary>
    /// Special validatiom rule for the UpdateUserGroup action.
    /// </summary>
    internal class UpdateUserGroupActionRule : ActionRuleBase
    {
        /// <summary>
        /// Same privilege pair as the create and delete rules.
        /// </summary>
        public UpdateUserGroupActionRule() : base(new IValidationRule[]
        {
            new RequirePrivilegeValidationRule("VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR"),
        })
        {
        }
    }
}
