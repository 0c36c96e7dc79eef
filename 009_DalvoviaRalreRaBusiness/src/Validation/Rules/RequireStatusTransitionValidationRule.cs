/*
 * Decides whether the current user can move a resource's status onward in the workflow. For
 * component objects, annotations and publication outputs, IsRuleValid gets or checks the engine
 * for the matching category and asks it for the target statuses reachable with the user's role
 * labels. It also records the current status for the error, and passes when any target status is
 * offered. Logical, version, publication logical and publication objects fail at once with an
 * InvalidOperationException factory. When nothing is offered, the failure becomes
 * UpdateViolatedWorkflowException, or ObjectIsReleasedException when the current status type is
 * Released.
 */
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Helpers.Workflow;
using Dalvovia.RalreRa.Business.Validation.Rules.Base;
using Dalvovia.RalreRa.Components.AnnotationObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;
using System;

namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    using Annotation = Dalvovia.RalreRa.Components.AnnotationObjects.Annotation;
    public sealed class RequireStatusTransitionValidationRule : PrivilegeValidationRule
    {
        public RequireStatusTransitionValidationRule(params string[] excludePrivileges) : base(nameof(RequireStatusTransitionValidationRule), excludePrivileges) { }
        public RequireStatusTransitionValidationRule(IWorkflowEngine workflowEngine, params string[] excludePrivileges) : base(nameof(RequireStatusTransitionValidationRule), excludePrivileges)
        {
            WorkflowEngine = workflowEngine;
        }

        /// <summary>
        /// Injected, or created on first use with the second Create argument false, then kept. Its
        /// TargetStatusType limits the instance to one category, so one instance cannot serve both
        /// a component object and an annotation.
        /// </summary>
        private IWorkflowEngine WorkflowEngine
        {
            get;
            set;
        }

        protected override bool IsRuleValid(IValidationContext context, out Func<Exception> createValidationException)
        {
            if (context == null)
            { throw new ArgumentNullException("context"); }
            if (context.Resource == null)
            { throw new ArgumentNullException("Resource"); }

            // Roles are looked up before the resource type is known, even for resources that later
            // fail or throw.
            Dalvovia.Utilities.Common.UniqueStringList userRoles = GetUserRoleLabels(context.UserContext.UserRoles);
            string objectName;
            Lov statuses;
            // Starts as null and is set only in the ComponentObject case. For annotations and
            // publication outputs it stays null, so the released branch below never applies to
            // them.
            StatusType? currentStatusType = null;
            string currentStatus;
            switch (context.Resource)
            {
                case ComponentObject docLan:
                    if (this.WorkflowEngine == null)
                    {
                        this.WorkflowEngine = RalreRa.Business.Helpers.Workflow.WorkflowEngine.Create(TargetStatus.ContentObject, false);
                    }
                    else if (this.WorkflowEngine.TargetStatusType != TargetStatus.ContentObject)
                    {
                        throw new ArgumentException("Invalid target status type for object of type ComponentObject. The WorkflowEngine must be initialized with target status type ContentObject.");
                    }
                    objectName = docLan.ObjectName;
                    // The object itself is passed to the engine, not only its ISH type.
                    statuses = this.WorkflowEngine.GetPossibleTargetStatuses(docLan, userRoles, ActivityFilter.None);
                    // The current status type comes from a StatusTypeObject built over the
                    // component and is used only for the released check after the switch.
                    currentStatusType = new Business.Helpers.DocumentObject.StatusTypeObject(docLan).CurrentStatusType;
                    currentStatus = docLan.Language.Status.ToString();
                    break;
                case Annotation annotation:
                    if (this.WorkflowEngine == null)
                    {
                        this.WorkflowEngine = RalreRa.Business.Helpers.Workflow.WorkflowEngine.Create(TargetStatus.Annotation, false);
                    }
                    else if (this.WorkflowEngine.TargetStatusType != TargetStatus.Annotation)
                    {
                        throw new ArgumentException("Invalid target status type for object of type AnnotationObject. The WorkflowEngine must be initialized with target status type Annotation.");
                    }
                    objectName = annotation.ObjectName;
                    statuses = this.WorkflowEngine.GetPossibleTargetStatuses(annotation, userRoles, ActivityFilter.None);
                    currentStatus = annotation.Status.ToString();
                    break;
                // These four kinds return false before the common factory below is assigned, so
                // their failure exception is a bare InvalidOperationException.
                case ComponentLogical _:
                case ComponentVersionObject _:
                case PublicationLogical _:
                case PublicationObject _:
                    // Above classes don't contain the status field.
                    createValidationException = () =>
                    {
                        return new InvalidOperationException();
                    };
                    return false;
                case PublicationOutputObject publicationOutputObject:
                    if (this.WorkflowEngine == null)
                    {
                        this.WorkflowEngine = RalreRa.Business.Helpers.Workflow.WorkflowEngine.Create(TargetStatus.Publication, false);
                    }
                    else if (this.WorkflowEngine.TargetStatusType != TargetStatus.Publication)
                    {
                        throw new ArgumentException("Invalid target status type for object of type PublicationOutputObject. The WorkflowEngine must be initialized with target status type Publication.");
                    }
                    objectName = publicationOutputObject.ObjectName;
                    statuses = this.WorkflowEngine.GetPossibleTargetStatuses(publicationOutputObject, userRoles, ActivityFilter.None);
                    currentStatus = publicationOutputObject.PublicationOutput.Status.ToString();
                    break;
                default:
                    throw new ArgumentException(string.Format("A {0} of type '{1}' is not supported by rule '{2}'.", "Resource", context.Resource.GetType(), "RequireStatusTransitionValidationRule"), "Resource");
            }
            // Default factory for the three supported kinds, capturing the current status text
            // gathered in the switch.
            createValidationException = () =>
            {
                return new UpdateViolatedWorkflowException(currentStatus);
            };


            // Any offered target status passes, even when the object is released.
            if (statuses.Values.Count != 0)
            {
                return true;
            }

            // Example: a ComponentObject in a Released status with no offered targets reports
            // ObjectIsReleasedException naming the object. The same situation for an annotation
            // reports UpdateViolatedWorkflowException with its status.
            if(currentStatusType == StatusType.Released)
            {
                createValidationException = () =>
                {
                    return new ObjectIsReleasedException(objectName, null);
                };
            }
            return false;
        }
    }
}
