using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.DocumentObject
{
    /// <summary>
    /// Performing a specific set of validations on Restore.
    /// </summary>
    internal class RestoreDocumentObjectActionRule : ActionRuleBase
    {
        /// <summary>
        /// This constructor is to be phased out or be a fallback in case a workflowEngine isnt known, like FastChecks or internal maintenance operations. DO not expect your action to succeed.
        /// </summary>
        internal RestoreDocumentObjectActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule(),
                     new DenyCheckedOutValidationRule(true),
                     new RequireStatusTransitionValidationRule("VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR")
                 })
        {
        }

        /// <summary>
        /// Used when a workflow engine is known; this constructor is internal. The rules are the
        /// same as the parameterless constructor: read-only, checked-out with true, then the status
        /// transition through the engine.
        /// </summary>
        internal RestoreDocumentObjectActionRule(IWorkflowEngine workflowEngine) : base(new IValidationRule[]
                                                                                        {
                                                                                            new DenyReadOnlyValidationRule(),
                                                                                            new DenyCheckedOutValidationRule(true),
                                                                                            new RequireStatusTransitionValidationRule(workflowEngine, "VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR")
                                                                                        })
        {
        }
    }
}
