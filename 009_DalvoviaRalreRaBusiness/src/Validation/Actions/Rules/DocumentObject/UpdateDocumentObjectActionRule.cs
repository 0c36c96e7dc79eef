using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.DocumentObject
{
    /// <summary>
    /// Performing a specific set of validations on upload document or trigger dependency analysis.
    /// </summary>
    public class UpdateDocumentObjectActionRule : ActionRuleBase
    {
        /// <summary>
        /// This constructor is to be phased out or be a fallback in case a workflowEngine isnt known, like FastChecks or internal maintenance operations. DO not expect your action to succeed.
        /// </summary>
        public UpdateDocumentObjectActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule(),
                     new DenyCheckedOutValidationRule(true),
                     new RequireStatusTransitionValidationRule("VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR")
                 })
        {
        }

        /// <summary>
        /// This engine constructor is internal, while the class and its parameterless constructor
        /// are public. The rules are the same: read-only, checked-out with true, then the status
        /// transition through the engine.
        /// </summary>
        internal UpdateDocumentObjectActionRule(IWorkflowEngine workflowEngine) : base(new IValidationRule[]
                                                                                      {
                                                                                          new DenyReadOnlyValidationRule(),
                                                                                          new DenyCheckedOutValidationRule(true),
                                                                                          new RequireStatusTransitionValidationRule(workflowEngine, "VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR")
                                                                                      })
        {
        }
    }
}
