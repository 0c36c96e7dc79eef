/*
 * Passes only for a translation job whose current status the workflow engine classifies as
 * Released. The engine is injected, or created on first use for the TranslationJob category, and
 * then kept. An engine of another category throws ArgumentException. On failure the base class
 * gets a factory for ObjectIsNotReleasedException carrying the status type found.
 */
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Helpers.Workflow;
using Dalvovia.RalreRa.Business.Validation.Rules.Base;
using Dalvovia.RalreRa.Components.TranslationJobObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;
using System;

namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    using TranslationJob = Dalvovia.RalreRa.Components.TranslationJobObjects.TranslationJob;
    public class RequireReleasedValidationRule : PrivilegeValidationRule
    {
        public RequireReleasedValidationRule(params string[] excludePrivileges) : base(nameof(RequireReleasedValidationRule), excludePrivileges) { }
        public RequireReleasedValidationRule(IWorkflowEngine workflowEngine, params string[] excludePrivileges) : base(nameof(RequireReleasedValidationRule), excludePrivileges)
        {
            WorkflowEngine = workflowEngine;
        }

        private IWorkflowEngine WorkflowEngine
        {
            get;
            set;
        }

        protected override bool IsRuleValid(IValidationContext context, out Func<Exception> createValidationException)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (context.Resource == null)
            {
                throw new ArgumentNullException("Resource");
            }

            // Only a TranslationJob is accepted; any other resource throws ArgumentException
            // before the engine is touched.
            if (!(context.Resource is TranslationJob translationJob))
            {
                throw new ArgumentException(string.Format("{0} of type {1} is not supported. It must implement {2}.", "Resource", context.Resource.GetType(), "TranslationJob"));
            }

            if (this.WorkflowEngine == null)
            {
                this.WorkflowEngine = RalreRa.Business.Helpers.Workflow.WorkflowEngine.Create(TargetStatus.TranslationJob);
            }
            else if (this.WorkflowEngine.TargetStatusType != TargetStatus.TranslationJob)
            {
                throw new ArgumentException("Invalid target status type for object of type TranslationJob. The WorkflowEngine must be initialized with target status type TranslationJob.");
            }

            // The engine maps the status element to a nullable status type. A null type fails the
            // comparison below and becomes an empty string in the exception.
            StatusType? currentStatusType = this.WorkflowEngine.GetStatusType(translationJob.Status.Value.Element);

            createValidationException = () =>
            {
                return new ObjectIsNotReleasedException("translationJob", currentStatusType.ToString(), null);
            };

            return currentStatusType == StatusType.Released;
        }
    }
}
