using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.DocumentObject
{
    /// <summary>
    /// Performing a specific set of validations on CheckOut.
    /// </summary>
    internal class CheckOutDocumentObjectActionRule : ActionRuleBase
    {
        /// <summary>
        /// This constructor is to be phased out or be a fallback in case a workflowEngine isnt known, like FastChecks or internal maintenance operations. DO not expect your action to succeed.
        /// </summary>
        public CheckOutDocumentObjectActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule(),
                     new DenyCheckedOutValidationRule(false),
                     new RequireStatusTransitionValidationRule("VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR")
                 })
        {
        }

        /// <summary>
        /// Used when a workflow engine is known; the rules are the same as the parameterless
        /// constructor. Check-out denies an object that is already checked out, with false, then
        /// checks the status transition through the engine, with the system administrator privilege
        /// passed twice.
        /// </summary>
        public CheckOutDocumentObjectActionRule(IWorkflowEngine workflowEngine) : base(new IValidationRule[]
                                                                                       {
                                                                                           new DenyReadOnlyValidationRule(),
                                                                                           new DenyCheckedOutValidationRule(false),
                                                                                           new RequireStatusTransitionValidationRule(workflowEngine, "VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR")
                                                                                       })
        {
        }
    }
}
