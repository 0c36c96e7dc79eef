using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.DocumentObject
{
    /// <summary>
    /// Performing a specific set of validations on document object version delete.
    /// Checked-out is dependent on workflow status (set to Locked-Checked-out on create and checkin), so can't leave that one out.
    /// Further checked-out object have to be deletable when status is IsDraft or IsReview (since they can't ever become released).
    /// And the user support itself with the VPrivilegeSystemAdministrator privilege.
    /// </summary>
    internal class DeleteDocumentObjectVersionActionRule : ActionRuleBase
    {
        /// <summary>
        /// Has the same rule set as object and language delete. The administrator privilege is
        /// passed to both the checked-out and the released rules.
        /// </summary>
        public DeleteDocumentObjectVersionActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule(),
                     new DenyCheckedOutValidationRule(false,"VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR"),
                     new DenyReleasedValidationRule("VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR")
                 })
        {
        }
    }
}
