using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.DocumentObject
{
    /// <summary>
    /// Performing a specific set of validations on LanguageCreate.
    /// </summary>
    internal class CreateDocumentObjectLanguageActionRule : ActionRuleBase
    {
        /// <summary>
        /// This constructor is to be phased out or be a fallback in case a workflowEngine isnt known, like FastChecks or internal maintenance operations. DO not expect your action to succeed.
        /// </summary>
        public CreateDocumentObjectLanguageActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule(),
                     new RequireInitialStatusValidationRule()
                 })
        {
        }

        /// <summary>
        /// Used when a workflow engine is known, so the initial status of the new language follows
        /// that engine. The rules are the same as the parameterless constructor. Read-only is
        /// denied before any status check.
        /// </summary>
        public CreateDocumentObjectLanguageActionRule(IWorkflowEngine workflowEngine) : base(new IValidationRule[]
                                                                                             {
                                                                                                 new DenyReadOnlyValidationRule(),
                                                                                                 new RequireInitialStatusValidationRule(workflowEngine)
                                                                                             })
        {
        }
    }
}
