/*
 * Passes only for a language-level component whose CHECKED-OUT field holds TRUE. Logical and
 * version objects fail without any field being read. The result is kept in IsValid and traced.
 * When the context asks for exceptions, a failure becomes LngNotCheckedOutException.
 */
using System;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Business.Validation.Rules
{
    public sealed class RequireCheckedOutValidationRule : IValidationRule
    {
        private static readonly ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create(null);

        /// <summary>
        /// Last result of Validate on this instance; an unsupported resource throws before this is
        /// assigned, so the earlier value remains.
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

            string objectName;
            // An unsupported resource raises ArgumentException naming context, not a failed
            // validation.
            switch (context.Resource)
            {
                case ComponentLogical componentLogical:
                    IsValid = false;
                    objectName = componentLogical.ObjectName;
                    break;
                case ComponentVersionObject docVersion:
                    IsValid = false;
                    objectName = docVersion.Logical.ObjectName;
                    break;
                case ComponentObject docLan:
                    // Only the exact element "TRUE" counts as checked out; any other value,
                    // including an empty one, is treated as not checked out.
                    IsValid = docLan.Language.FieldValues["CHECKED-OUT"].ToString(IshValueType.element, false) == "TRUE";
                    objectName = docLan.ObjectName;
                    break;
                default:
                    throw new ArgumentException(string.Format("A {0} of type '{1}' is not supported by rule '{2}'.", "Resource", context.Resource.GetType(), "RequireCheckedOutValidationRule"), "context");
            }

            LogService.Trace(
                IsValid ? "{ruleName}: validation succeed for the object '{objectName}'." : "{ruleName}: validation failed for  the object '{objectName}'.",
                "RequireCheckedOutValidationRule",
                objectName);
            
            // A logical or version object also lands here when ThrowException is set, so it gets
            // the same not-checked-out exception.
            if (!IsValid && context.ThrowException)
            {
                throw new LngNotCheckedOutException();
            }

            return IsValid;
        }
    }
}
