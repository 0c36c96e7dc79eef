/*
 * Checks that an event detail actually has content. Validate accepts an event detail or a progress
 * record, resolves the detail, and marks the rule valid only for a positive Size. IsValid keeps
 * the latest result, and a failure throws DocumentNotFoundException only when the context asks for
 * exceptions.
 */
using Dalvovia.RalreRa.Components.EventObjects;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using System;

namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    /// <summary>
    /// Deny validation rule that throws exception for the resource with empty <see cref="EventDetail.Size"/> value.
    /// </summary>
    public sealed class EventDetailSizeValidationRule : IValidationRule
    {
        private static readonly ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create(null);

        /// <inheritdoc/>
        public bool IsValid { get; private set; }

        /// <inheritdoc/>
        public bool Validate(IValidationContext context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (context.Resource == null) throw new ArgumentNullException(nameof(context), "Resource is null.");

            EventDetail eventDetail;
            // A progress record is judged by its Detail; any other resource type throws
            // ArgumentException regardless of ThrowException.
            switch (context.Resource)
            {
                case EventDetail eventDetailResource:
                    eventDetail = eventDetailResource;
                    break;
                case EventProgressDetail progressDetail:
                    eventDetail = progressDetail.Detail;
                    break;
                default:
                {
                    throw new ArgumentException($"A {nameof(context.Resource)} of type '{context.Resource.GetType()}' is not supported by rule '{"EventDetailSizeValidationRule"}'.", nameof(context));
                }
            }
            
            // A progress record without a detail sets IsValid to false and returns it, and never
            // throws.
            if (eventDetail == null)
            {
                LogService.Trace("{ruleName}: the rule cannot be validated because the {EventDetail} could not be derived from the {resourceName} of type '{resourceType}'.", "EventDetailSizeValidationRule", "EventDetail", "Resource", context.Resource.GetType());
                IsValid = false;
                return IsValid;
            }

            // Example: Size 0 or below gives false; Size 1 or more gives true.
            IsValid = eventDetail.Size > 0;

            // The exception's description names the ProgressId of the detail without content.
            if (!IsValid && context.ThrowException)
            {
                throw new DocumentNotFoundException() { BaseDescription = $"EventDetail {eventDetail.ProgressId} has no blob attached." };
            }

            return IsValid;
        }
    }
}
