/*
 * Guards user updates with a single user-name rule that also takes the two privilege names;
 * ActionRuleBase handles validation.
 */
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.User
{
    /// <summary>
    /// Special validatiom rule for the UpdateUser action.
    /// </summary>
    internal class UpdateUserActionRule : ActionRuleBase
    {
        /// <summary>
        /// One rule carries both the name argument and the privilege names.
        /// </summary>
        public UpdateUserActionRule() : base(new IValidationRule[]
        {
            new RequireUserNameValidationRule(string.Empty, "VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR")
        })
        {
        }
    }
}
