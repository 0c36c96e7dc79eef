/*
 * Restricts an action to the user tied to a resource, such as the publisher of a publication
 * output, the user who checked out a component, or the creator of an annotation or reply.
 * IsRuleValid checks the context and turns logical and version components into an immediate
 * failure. Otherwise it compares the current user name with the name GetRequireUserName extracts,
 * ignoring case, and a resource with no recorded user passes for everyone. On failure the base
 * class gets an InvalidUserForActionException with the user name and the reason given to the
 * constructor.
 */
using Dalvovia.RalreRa.Business.Validation.Rules.Base;
using Dalvovia.RalreRa.Components.AnnotationObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Components.ProjectObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.Utilities.Common.Exceptions;
using System;
using Dalvovia.RalreRa.Components;
using ProjectAssigneeObject = Dalvovia.RalreRa.Components.ProjectObjects.ProjectAssigneeObject;

namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    using Annotation = Dalvovia.RalreRa.Components.AnnotationObjects.Annotation;
    public sealed class RequireUserNameValidationRule : PrivilegeValidationRule
    {
        /// <summary>
        /// Text passed into InvalidUserForActionException on failure; set once in the constructor
        /// and not checked for null.
        /// </summary>
        public string ErrorReason
        {
            get;
        }

        public RequireUserNameValidationRule(string errorReason, params string[] excludePrivileges) : base(nameof(RequireUserNameValidationRule), excludePrivileges)
        {
            ErrorReason = errorReason;
        }

        protected override bool IsRuleValid(IValidationContext context, out Func<Exception> createValidationException)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (context.UserContext == null)
            {
                throw new ArgumentNullException("context", "UserContext is null.");
            }
            if (context.UserContext.UserName == null)
            {
                throw new ArgumentNullException("context", "UserName is null.");
            }
            if (context.Resource == null)
            {
                throw new ArgumentNullException("context", "Resource is null.");
            }

            // Only these two kinds are filtered here. Every other type goes on to
            // GetRequireUserName, which throws ArgumentException for kinds it does not know.
            switch (context.Resource)
            {
                case ComponentLogical _:
                case ComponentVersionObject _:
                    // Above class does not contain properties FISHCHECKEDOUTBY and PublishedBy
                    createValidationException = () =>
                    {
                        return new InvalidOperationException();
                    };
                    return false;
            }

            createValidationException = () =>
                {
                    return new InvalidUserForActionException(context.UserContext.UserName, this.ErrorReason);
                };

            var requireUserName = GetRequireUserName(context.Resource);

            // Example: an empty FISHCHECKEDOUTBY value passes for any user. A value of "Editor"
            // passes for user name "editor" but fails for "writer".
            return string.IsNullOrEmpty(requireUserName)
                   || context.UserContext.UserName.Equals(requireUserName, StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Returns the text form of each kind's user field: the publisher card value for outputs,
        /// the checked-out-by field for components, the creator for annotations and replies, the
        /// user name for users, and the assignee name for both assignee kinds.
        /// </summary>
        private static string GetRequireUserName(object resource)
        {
            switch (resource)
            {
                case PublicationOutputObject publicationOutputObject:
                    return ((CardFieldValue)publicationOutputObject.PublicationOutput.FieldValues["FISHPUBLISHER"]).Value.ToString();
                case ComponentObject componentObject:
                    return componentObject.Language.FieldValues["FISHCHECKEDOUTBY"].ToString();
                case Annotation annotation:
                    return annotation.Creator.ToString();
                case Reply reply:
                    return reply.Creator.ToString();
                case Dalvovia.RalreRa.Components.User userObject:
                    return userObject.UserName.ToString();
                case Assignee assigneeObject:
                    return assigneeObject.Name;
                case ProjectAssigneeObject projectAssigneeObject:
                    return projectAssigneeObject.Assignee.Name;
                default:
                    throw new ArgumentException(string.Format("A {0} of type '{1}' is not supported by rule '{2}'.", "resource", resource.GetType(), nameof(RequireUserNameValidationRule)), "resource");
            }
        }
    }
}
