using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.DocumentObject
{
    /// <summary>
    /// Performing a specific set of validations on document object version partial delete.
    /// </summary>
    internal class DeletePartialDocumentObjectVersionActionRule : ActionRuleBase
    {
        /// <summary>
        /// Version partial delete only checks read-only state, as partial delete of the object
        /// does.
        /// </summary>
        public DeletePartialDocumentObjectVersionActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule()
                 })
        {
        }
    }
}
