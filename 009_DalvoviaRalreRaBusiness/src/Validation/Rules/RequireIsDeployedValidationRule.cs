/*
 * Guards actions that need a deployed publication output. The resource must be a
 * PublicationOutputObject, and its deployed field alone decides the result. A factory for
 * PublicationNotDeployedException naming the output is handed back for the base class to use on
 * failure.
 */
using System;
using Dalvovia.RalreRa.Business.Validation.Rules.Base;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    /// <summary>
    /// Passes only when the publication output's FISHPUBISDEPLOYED value has the element
    /// "TRUE"; every other value fails.
    /// </summary>
    public sealed class RequireIsDeployedValidationRule : PrivilegeValidationRule
    {
        public RequireIsDeployedValidationRule(params string[] excludePrivileges) : base(nameof(RequireIsDeployedValidationRule), excludePrivileges) { }

        protected override bool IsRuleValid(IValidationContext context, out Func<Exception> createValidationException)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (context.Resource == null)
            {
                throw new ArgumentNullException(nameof(context.Resource));
            }
            // Any other resource, including the other publication kinds, is rejected with
            // ArgumentException instead of failing validation.
            if (!(context.Resource is PublicationOutputObject c))
            {
                throw new ArgumentException(string.Format(
                    "{0} of type '{1}' is not supported. It must implement '{2}'.",
                    "Resource",
                    context.Resource.GetType(),
                    nameof(PublicationOutputObject)), nameof(context.Resource));
            }

            // The field must hold an LOVFieldValue for the cast to succeed. Its element form is
            // then compared case-sensitively with TRUE.
            var isDeployed = ((LOVFieldValue)c.PublicationOutput.FieldValues["FISHPUBISDEPLOYED"]).ToString(Configuration.IshValueType.element, false) == "TRUE";
            createValidationException = () =>
            {
                return new PublicationNotDeployedException(c.ObjectName);
            };

            return isDeployed;
        }
    }
}
