/*
 * Decides whether a publication language may be created by combining a read-only denial rule with
 * an initial-status rule; ActionRuleBase keeps them in read-only Rules and passes Validate to a
 * RuleValidator.
 */
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication
{
    /// <summary>
    /// Special validatiom rule for the CreatePublicationLanguage action.
    /// </summary>
    internal class CreatePublicationLanguageActionRule : ActionRuleBase
    {
        /// <summary>
        /// Builds the initial-status rule without a workflow engine.
        /// </summary>
        public CreatePublicationLanguageActionRule() : base(new IValidationRule[]
        {
            new DenyReadOnlyValidationRule(),
            new RequireInitialStatusValidationRule(),
        })
        {
        }

        /// <summary>
        /// Hands the given workflow engine to the initial-status rule instead.
        /// </summary>
        public CreatePublicationLanguageActionRule(IWorkflowEngine workflowEngine) : base(new IValidationRule[]
        {
            new DenyReadOnlyValidationRule(),
            new RequireInitialStatusValidationRule(workflowEngine),
        })
        {
        }
    }
}
