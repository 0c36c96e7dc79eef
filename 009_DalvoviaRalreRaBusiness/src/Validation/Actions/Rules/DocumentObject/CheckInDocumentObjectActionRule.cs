using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.DocumentObject
{
    /// <summary>
    /// Performing a specific set of validations on CheckIn.
    /// </summary>
    internal class CheckInDocumentObjectActionRule : ActionRuleBase
    {
        /// <summary>
        /// This constructor is to be phased out or be a fallback in case a workflowEngine isnt known, like FastChecks or internal maintenance operations. DO not expect your action to succeed.
        /// </summary>
        public CheckInDocumentObjectActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule(),
                     new RequireCheckedOutValidationRule(),
                     new RequireUserNameValidationRule(string.Empty),
                     new RequireStatusTransitionValidationRule("VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR")
                 })
        {
        }

        /// <summary>
        /// Used when a workflow engine is known; the rules are the same as the parameterless
        /// constructor. Check-in requires the object to be checked out, then checks the user name,
        /// and only then checks the status transition through the engine. The system administrator
        /// privilege is given for both privilege arguments.
        /// </summary>
        public CheckInDocumentObjectActionRule(IWorkflowEngine workflowEngine) : base(new IValidationRule[]
                                                                                      {
                                                                                          new DenyReadOnlyValidationRule(),
                                                                                          new RequireCheckedOutValidationRule(),
                                                                                          new RequireUserNameValidationRule(string.Empty),
                                                                                          new RequireStatusTransitionValidationRule(workflowEngine, "VPRIVILEGESYSTEMADMINISTRATOR", "VPRIVILEGESYSTEMADMINISTRATOR")
                                                                                      })
        {
        }
    }
}
