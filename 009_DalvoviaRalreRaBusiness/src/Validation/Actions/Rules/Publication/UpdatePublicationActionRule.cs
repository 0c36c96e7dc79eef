using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication
{
    /// <summary>
    /// Performing a specific set of validations on Publication Update action.
    /// </summary>
    internal class UpdatePublicationActionRule : ActionRuleBase
    {
        /// <summary>
        /// This constructor is to be phased out or be a fallback in case a workflowEngine isnt known, like FastChecks or internal maintenance operations. DO not expect your action to succeed.
        /// </summary>
        public UpdatePublicationActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule(),
                     new RequireStatusTransitionValidationRule()
                 })
        {
        }

        /// <summary>
        /// Used when a workflow engine is known, so status transitions follow that engine. The
        /// rules are the same as the parameterless constructor; only the status rule receives the
        /// engine. Read-only is checked before the transition.
        /// </summary>
        public UpdatePublicationActionRule(IWorkflowEngine workflowEngine) : base(new IValidationRule[]
                                                                                  {
                                                                                      new DenyReadOnlyValidationRule(), new RequireStatusTransitionValidationRule(workflowEngine)
                                                                                  })
        {
        }
    }
}
