using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.DocumentObject
{
    /// <summary>
    /// Performing a specific set of validations on document object delete partial.
    /// No further content, dependency and reference validation, when checked-in the item will be released which connot be reverted.
    /// </summary>
    internal class DeletePartialDocumentObjectActionRule : ActionRuleBase
    {
        /// <summary>
        /// Only read-only is checked; there are no checked-out or released rules here.
        /// </summary>
        public DeletePartialDocumentObjectActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
