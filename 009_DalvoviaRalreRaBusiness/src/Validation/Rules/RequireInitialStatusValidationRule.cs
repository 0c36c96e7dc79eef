/*
 * Checks whether the workflow allows any target status for a resource's ISH type, given the user's
 * role labels. IsRuleValid stores the user's roles in a field and maps each supported resource
 * kind to a name, an ISH type and a target status category. ValidateByContext then queries the
 * workflow engine. The engine is either injected or created from the category of the first
 * resource seen, and that engine serves every later call. On failure the base class gets a factory
 * for InvalidStatusTransitionException naming the object.
 */
using System;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business.Validation.Rules.Base;
using Dalvovia.RalreRa.Components.AnnotationObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    using Annotation = Dalvovia.RalreRa.Components.AnnotationObjects.Annotation;
    public sealed class RequireInitialStatusValidationRule : PrivilegeValidationRule
    {
        /// <summary>
        /// Role labels for the current call; IsRuleValid writes it before ValidateByContext reads
        /// it, and each call overwrites it.
        /// </summary>
        private Dalvovia.Utilities.Common.UniqueStringList _userRoles;

        public RequireInitialStatusValidationRule(params string[] excludePrivileges)
            : base(nameof(RequireInitialStatusValidationRule), excludePrivileges) { }
        public RequireInitialStatusValidationRule(IWorkflowEngine workflowEngine, params string[] excludePrivileges)
            : base(nameof(RequireInitialStatusValidationRule), excludePrivileges)
        {
            WorkflowEngine = workflowEngine;
        }

        /// <summary>
        /// Injected engine, or the one created on first use; once set it is never replaced. Its
        /// TargetStatusType fixes which resource categories this instance accepts.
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

            // Get user roles
            _userRoles = GetUserRoleLabels(context.UserContext.UserRoles);

            // Component, version and logical components use the ContentObject category,
            // annotations use Annotation, and the three publication kinds use Publication. The
            // version case names the object by its Version, not by itself.
            switch (context.Resource)
            {
                case ComponentObject docLan:
                    return ValidateByContext(docLan.ObjectName, docLan.IshType, TargetStatus.ContentObject, out createValidationException);
                case Annotation annotation:
                    return ValidateByContext(annotation.ObjectName, annotation.IshType, TargetStatus.Annotation, out createValidationException);
                case ComponentLogical componentLogical:
                    return ValidateByContext(componentLogical.ObjectName, componentLogical.IshType, TargetStatus.ContentObject, out createValidationException);
                case ComponentVersionObject docVersion:
                    return ValidateByContext(docVersion.Version.ObjectName, docVersion.IshType, TargetStatus.ContentObject, out createValidationException);
                case PublicationLogical publicationLogical:
                    return ValidateByContext(publicationLogical.ObjectName, publicationLogical.IshType, TargetStatus.Publication, out createValidationException);
                case PublicationObject publicationObject:
                    return ValidateByContext(publicationObject.ObjectName, publicationObject.IshType, TargetStatus.Publication, out createValidationException);
                case PublicationOutputObject publicationOutputObject:
                    return ValidateByContext(publicationOutputObject.ObjectName, publicationOutputObject.IshType, TargetStatus.Publication, out createValidationException);
                default:
                    throw new ArgumentException(string.Format("A {0} of type '{1}' is not supported by rule '{2}'.", "Resource", context.Resource.GetType(), "RequireInitialStatusValidationRule"), "Resource");
            }
        }

        private bool ValidateByContext(string objectName, Configuration.ISHType type, TargetStatus targetStatus, out Func<Exception> createValidationException)
        {
            // Example: an instance built without an engine that first sees an annotation creates
            // an Annotation engine. A later call with a ComponentObject then throws here because
            // the categories differ.
            if (WorkflowEngine == null)
            {
                WorkflowEngine = RalreRa.Business.Helpers.Workflow.WorkflowEngine.Create(targetStatus);
            }
            else if (WorkflowEngine.TargetStatusType != targetStatus)
            {
                throw new ArgumentException("Invalid target status type for object of type PublicationOutputObject. The WorkflowEngine must be initialized with target status type targetStatus.");
            }

            createValidationException = () =>
            {
                return new InvalidStatusTransitionException(objectName);
            };

            // Only the ISH type, the role labels and ActivityFilter.None reach the engine, so the
            // object's own field values play no part. Zero offered statuses fail; one or more
            // pass.
            return WorkflowEngine.GetPossibleTargetStatuses(type, _userRoles, ActivityFilter.None).Values.Count > 0;
        }

    }
}
