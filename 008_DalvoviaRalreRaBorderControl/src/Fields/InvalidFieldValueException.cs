using System;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo.Base;

namespace Dalvovia.RalreRa.BorderControl.Fields
{
    /// <summary>
    /// This exception informs a developer that the content in the field is invalid.
    /// This function is for adding information about a field to the exception.
    /// </summary>
    /// <remarks>Internal because of its dependency on IshField and HTTPStatus Header</remarks>
    internal class InvalidFieldValueException : InvalidValueLevelCardException
    {
        private const string ParameterNameReason = "reason";
        #region Helper methods
        private void SetReasonParameter(Exception innerException)
        {
            // A reason parameter already set on an inner DalvoviaException is carried over as it
            // is, so the most specific reason is kept.
            if (innerException is DalvoviaException innerDalvoviaException
                && innerDalvoviaException.Parameters.TryGetValue(ParameterNameReason, out var reason))
            {
                SetParameter(ParameterNameReason, reason);
            }
            else
            {
                // Any other inner exception supplies its message as the reason.
                SetParameter(ParameterNameReason, innerException.Message);
            }
        }
        private void AddRelatedInfoIshField(IFieldDefinition fieldDefinition, ISHLevel ishLevel, object value)
        {
            // Attaches the field definition, level and offending value to the exception's related
            // information.
            RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField(fieldDefinition, ishLevel, value));
        }
        #endregion
    }
}
