using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.DocumentObject
{
    /// <summary>
    /// Performing a specific set of validations on UndoCheckout.
    /// The business logic should prevent one Publication from having multiple documentobject versions so no extra validation required.
    /// </summary>
    internal class UndoCheckoutDocumentObjectActionRule : ActionRuleBase
    {
        /// <summary>
        /// This constructor is to be phased out or be a fallback in case a workflowEngine isnt known, like FastChecks or internal maintenance operations. DO not expect your action to succeed.
        /// </summary>
        public UndoCheckoutDocumentObjectActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule(),
                     new RequireCheckedOutValidationRule(),
                     new RequireUserNameValidationRule(string.Empty, "VPRIVILEGEUNDOCHECKOUTCONTENT", "VPRIVILEGESYSTEMADMINISTRATOR"),
                     new RequireStatusTransitionValidationRule("VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR")
                 })
        {
        }

        /// <summary>
        /// Used when a workflow engine is known; the rules are the same as the parameterless
        /// constructor. The object must be checked out. The user name rule takes the undo-checkout
        /// or administrator privilege. The status transition goes through the engine, with the
        /// administrator privilege passed twice.
        /// </summary>
        public UndoCheckoutDocumentObjectActionRule(IWorkflowEngine workflowEngine) : base(new IValidationRule[]
                                                                                           {
                                                                                               new DenyReadOnlyValidationRule(),
                                                                                               new RequireCheckedOutValidationRule(),
                                                                                               new RequireUserNameValidationRule(string.Empty, "VPRIVILEGEUNDOCHECKOUTCONTENT", "VPRIVILEGESYSTEMADMINISTRATOR"),
                                                                                               new RequireStatusTransitionValidationRule(workflowEngine, "VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR")
                                                                                           })
        {
        }
    }
}
