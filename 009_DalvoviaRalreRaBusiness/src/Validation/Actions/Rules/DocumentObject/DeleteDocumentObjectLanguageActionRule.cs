using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.DocumentObject
{
    /// <summary>
    /// Performing a specific set of validations on document object language delete.
    /// Disallow delete if checked in (admin role).
    /// Disallow delete is not draft, in review or released.
    /// Disallow completer delete if not the one with the lock or allowed (admin role).
    /// </summary>
    internal class DeleteDocumentObjectLanguageActionRule : ActionRuleBase
    {
        /// <summary>
        /// Has the same rule set as object and version delete: read-only, then checked-out with
        /// false, then released, with the administrator privilege on both.
        /// </summary>
        public DeleteDocumentObjectLanguageActionRule() :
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
