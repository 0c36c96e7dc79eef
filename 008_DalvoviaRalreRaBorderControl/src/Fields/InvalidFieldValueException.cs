using System;
using ISHLevel = Dalvovia.RalreRa.Configuration.ISHLevel;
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

        /// <summary>
        /// Creates the exception for a value of the given field on the given level that could not be set.
        /// </summary>
        /// <param name="innerException">The failure while converting or validating the value</param>
        /// <param name="fieldDefinition">The field</param>
        /// <param name="ishLevel">The level of the field</param>
        /// <param name="value">The offending value</param>
        /// <param name="objectName">The object the value was given for</param>
        /// <param name="card">The card the field belongs to, if known</param>
        public InvalidFieldValueException(Exception innerException, IFieldDefinition fieldDefinition, ISHLevel ishLevel, object value, string objectName = null, LevelCard card = null)
            : base(innerException,
                   Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture),
                   fieldDefinition.Name,
                   objectName ?? string.Empty,
                   innerException.Message,
                   card != null ? card.CardId.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty,
                   card != null ? card.Element : string.Empty,
                   card != null ? card.CardTypeElement.ToString() : string.Empty,
                   fieldDefinition.Id.ToString(System.Globalization.CultureInfo.InvariantCulture),
                   fieldDefinition.Element,
                   fieldDefinition.Type.ToString(),
                   fieldDefinition.Min.ToString(System.Globalization.CultureInfo.InvariantCulture),
                   fieldDefinition.Max.ToString(System.Globalization.CultureInfo.InvariantCulture))
        {
            SetReasonParameter(innerException);
            AddRelatedInfoIshField(fieldDefinition, ishLevel, value);
        }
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
