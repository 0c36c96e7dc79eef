using System;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Rules;

namespace Dalvovia.RalreRa.Business.Validation.Actions.Rules.Publication
{
    /// <summary>
    /// Performing a specific set of validations on Publication Version Create action.
    /// </summary>
    internal class CreatePublicationVersionActionRule : ActionRuleBase
    {
        /// <summary>
        /// This constructor should preferrably not be used anymore, since we have several workflows possible we would like the engine to know how to do initial status checks properly.
        /// </summary>
        public CreatePublicationVersionActionRule() :
            base(new IValidationRule[]
                 {
                     new DenyReadOnlyValidationRule(),
                     new RequireInitialStatusValidationRule()
                 })
        {
        }

        /// <summary>
        /// Used when a workflow engine is known, so the initial status check follows the
        /// publication's actual workflow. The rules are the same as the parameterless constructor;
        /// only the status rule receives the engine. A read-only object is denied before any status
        /// is looked at.
        /// </summary>
        public CreatePublicationVersionActionRule(IWorkflowEngine workflowEngine) : base(new IValidationRule[]
                                                                                         {
                                                                                             new DenyReadOnlyValidationRule(),
                                                                                             new RequireInitialStatusValidationRule(workflowEngine)
                                                                                         })
        {
        }
    }
}
