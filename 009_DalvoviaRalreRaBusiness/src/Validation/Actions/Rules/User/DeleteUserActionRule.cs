/*
 * Guards user deletion with a privilege rule plus a user-name denial rule, both checked through
 * the RuleValidator that ActionRuleBase builds.
 */
using Dalvovia.RalreRa.Business.Resources;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.User
{
    /// <summary>
    /// Special validatiom rule for the DeleteUser action.
    /// </summary>
    internal class DeleteUserActionRule : ActionRuleBase
    {
        /// <summary>
        /// The denial rule receives the localized error text for deleting the current user.
        /// </summary>
        public DeleteUserActionRule() : base(new IValidationRule[]
        {
            new RequirePrivilegeValidationRule("VPRIVILEGEUSERMANAGEMENT", "VPRIVILEGESYSTEMADMINISTRATOR"),
            new DenyUserNameValidationRule(LocalizedStrings.DeleteUser_Error_CurrentUser)
        })
        {
        }
    }
}
