/*
 * Checks that a resource's ISH type matches the type fixed at construction. Validate reads the ISH
 * type from one of three component kinds, along with a name used only for logging. It stores the
 * comparison in IsValid and traces the outcome. On a mismatch it throws InvalidObjectTypeException
 * only when the context asks for exceptions; otherwise the caller gets the boolean back.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using System;

namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    public class RequireCertainDocumentTypeValidationRule : IValidationRule
    {
        private static readonly ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create(null);

        private readonly ISHType _expectedIshType;

        public RequireCertainDocumentTypeValidationRule(ISHType expectedIshType)
        {
            this._expectedIshType = expectedIshType;
        }

        /// <summary>
        /// Holds the outcome of the most recent Validate call on this instance; it stays false
        /// until Validate first runs to completion.
        /// </summary>
        public bool IsValid
        {
            get;
            private set;
        }

        public bool Validate(IValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (context.Resource == null)
            {
                throw new ArgumentNullException("context", "Resource is null.");
            }

            ISHType ishType;
            string objectName;
            // Patterns are tried in order, so a resource matching more than one takes the first
            // case. The version case logs the name of its logical object. Any other resource
            // throws before IsValid is assigned, leaving the earlier result in place.
            switch (context.Resource)
            {
                case ComponentLogical componentLogical:
                    ishType = componentLogical.IshType;
                    objectName = componentLogical.ObjectName;
                    break;
                case ComponentVersionObject docVersion:
                    ishType = docVersion.IshType;
                    objectName = docVersion.Logical.ObjectName;
                    break;
                case ComponentObject docLan:
                    ishType = docLan.IshType;
                    objectName = docLan.ObjectName;
                    break;
                default:
                    throw new Dalvovia.Utilities.Common.Exceptions.NotSupportedObjectTypeException(string.Format("A {0} of type '{1}' is not supported by rule '{2}'.", ("Resource"), context.Resource.GetType(), "RequireCertainDocumentTypeValidationRule"));
            }

            // The result is assigned before tracing and throwing, so IsValid reflects a failure
            // even when the exception below is raised.
            this.IsValid = ishType == _expectedIshType;
            LogService.Trace(
                IsValid ? "{ruleName}: validation succeed for the object '{objectName}'." : "{ruleName}: validation failed for  the object '{objectName}'.",
                    "RequireCertainDocumentTypeValidationRule",
                objectName);

           // With ThrowException false, a mismatch is reported only through the return value and
           // IsValid.
           if (!this.IsValid && context.ThrowException)
           {
               throw new InvalidObjectTypeException(ishType.ToString(), _expectedIshType.ToString());
           }

           return this.IsValid;
        }
    }
}
