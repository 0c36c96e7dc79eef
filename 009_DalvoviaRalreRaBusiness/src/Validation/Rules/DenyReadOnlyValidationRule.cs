/*
 * Denies access to objects whose level card is read-only. Validate maps the resource to the
 * ILevelCard that governs it, stores the negation of ReadOnly() in IsValid, logs the outcome, and
 * throws ObjectIsReadOnlyException only when the rule fails and the context asks for exceptions.
 * IsValid holds the result of the latest call, so a shared instance reports whichever resource was
 * checked last.
 */
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ProjectObjects;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using System;
using System.Globalization;
using Dalvovia.RalreRa.Core.Interfaces;

namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    /// <summary>
    /// Deny validation rule that throws exception for the read-only resource.
    /// </summary>
    public class DenyReadOnlyValidationRule : IValidationRule
    {
        /// <summary>
        /// One logger shared by all instances of this rule.
        /// </summary>
        private static readonly ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create(null);

        /// <inheritdoc/>
        public bool IsValid { get; private set; }

        /// <inheritdoc/>
        public bool Validate(IValidationContext context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (context.Resource == null) throw new ArgumentNullException(nameof(context), "Resource is null.");

            // Retrieve the level card for the object.
            ILevelCard levelCard;
            // Cases are tried top to bottom, so a resource that is itself an ILevelCard uses
            // itself even if it also matches a later type; other resources resolve to their
            // logical object, publication output or project.
            switch (context.Resource)
            {
                case ILevelCard levelCardResource:
                    levelCard = levelCardResource;
                    break;
                case PublicationObject publicationObject:
                    levelCard = publicationObject.Logical;
                    break;
                case PublicationOutputObject publicationOutputObject:
                    levelCard = publicationOutputObject.PublicationOutput;
                    break;
                case PublicationOutputRevisionObject publicationOutputRevisionObject:
                    levelCard = publicationOutputRevisionObject.PublicationOutput;
                    break;
                case ComponentObject componentObject:
                    levelCard = componentObject.Logical;
                    break;
                case ComponentVersionObject componentVersionObject:
                    levelCard = componentVersionObject.Logical;
                    break;
                case ProjectAssigneeObject projectAssigneeObject:
                    levelCard = projectAssigneeObject.Project;
                    break;
                default:
                {
                    // Unsupported resource types always throw, regardless of ThrowException.
                    throw new ArgumentException($"A {nameof(context.Resource)} of type '{context.Resource.GetType()}' is not supported by rule '{"DenyReadOnlyValidationRule"}'.", nameof(context));
                }
            }
            
            // When no card can be derived, the rule sets IsValid to false and returns it
            // without throwing, even if ThrowException is set.
            if (levelCard == null)
            {
                LogService.Trace("{ruleName}: the rule cannot be validated because the {ILevelCard} could not be derived from the {resourceName} of type '{resourceType}'.", "DenyReadOnlyValidationRule", "ILevelCard", "Resource", context.Resource.GetType());
                IsValid = false;
                return IsValid;
            }

            // ReadOnly() alone decides the outcome; user and privileges play no part in this rule.
            IsValid = !levelCard.ReadOnly();

            LogService.Trace(IsValid ? "{ruleName}: access has been granted to the object '{ObjectName}'." : "{ruleName}: access was denied for the object '{ObjectName}'.",
                "DenyReadOnlyValidationRule", levelCard.ObjectName);

            // With ThrowException false a read-only card only yields false; the exception carries
            // the card's id in invariant-culture form plus its element and card type.
            if (!IsValid && context.ThrowException)
            {
                throw new ObjectIsReadOnlyException("object", levelCard.ObjectName, string.Empty, levelCard.CardId.ToString(CultureInfo.InvariantCulture), levelCard.Element, levelCard.CardType.Element);
            }

            return IsValid;
        }
    }
}
