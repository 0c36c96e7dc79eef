using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.DocumentObject
{
    /// <summary>
    /// Performing a specific set of validations on document object delete.
    /// Checked-out is dependent on workflow status (set to Locked-Checked-out on create and checkin), so can't leave that one out.
    /// Further checked-out object have to be deletable when status is IsDraft or IsReview (since they can't ever become released).
    /// </summary>
    internal class DeleteDocumentObjectActionRule : ActionRuleBase
    {
        /// <summary>
        /// The checked-out and released checks each take the system administrator privilege twice.
        /// The checked-out rule also gets false, as on check-out.
        /// </summary>
        public DeleteDocumentObjectActionRule() :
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
