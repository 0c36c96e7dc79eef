/*
 * Guards user creation with one privilege rule; ActionRuleBase keeps it in a read-only Rules
 * collection and lets a RuleValidator decide validity.
 */
using Dalvovia.RalreRa.Business.Resources;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.User
{
    /// <summary>
    /// Special validatiom rule for the CreateUser action.
    /// </summary>
    internal class CreateUserActionRule : ActionRuleBase
    {
        /// <summary>
        /// Both privilege names go to a single rule.
        /// </summary>
        public CreateUserActionRule() : base(new IValidationRule[]
        {
            new RequirePrivilegeValidationRule("VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR"),
        })
        {
        }
    }
}
