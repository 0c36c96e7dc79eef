using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo.Base;
using NotImplementedException = Dalvovia.Utilities.Common.Exceptions.NotImplementedException;

namespace Dalvovia.RalreRa.Core.FieldValueObjects
{
	/// <summary>
	/// Exception for invalid field values on a card
	/// </summary>
	[Serializable]
	internal class FieldValueException : DalvoviaException
	{
		#region Constants
		private const string ParameterNameValue = "value";
		private const string ParameterNameFieldName = "fieldname";
		private const string ParameterNameValueSeparator = "valueseparator";
		private const string ParameterNameFieldValueCount = "fieldvaluecount";
		private const string ParameterNameReason = "reason";
		private const string ParameterNameObject = "object";
		private const string ParameterNameCardElement = "cardelement";
		private const string ParameterNameCardId = "cardid";
		private const string ParameterNameCardType = "cardtype";
		private const string ParameterNameFieldId = "fieldid";
		private const string ParameterNameFieldElement = "fieldelement";
		private const string ParameterNameFieldType = "fieldtype";
		private const string ParameterNameFieldMin = "fieldmin";
		private const string ParameterNameFieldMax = "fieldmax";
		#endregion

		#region Constructors

		/// <summary>
		/// Shortcut constructor, used for specific exceptions regarding <see cref="ExceptionConstants.ResourceIds.InvalidValueLevelCard"/>,
		/// <see cref="ExceptionConstants.ResourceIds.TooManyValuesLevelCard"/>, <see cref="ExceptionConstants.ResourceIds.NotEnoughValuesLevelCard"/> or 
		/// <see cref="ExceptionConstants.ResourceIds.MissingValuesLevelCard"/>
		/// </summary>
		/// <param name="resourceId">Exception Resource ID</param>
		/// <param name="levelCard">The LevelCard object where it is thrown</param>
		/// <param name="fieldValue">The FieldValue on which the exception is thrown</param>
		/// <param name="reason">The reason why the exception is thrown</param>
		public FieldValueException(ExceptionConstants.ResourceIds resourceId, LevelCard levelCard, FieldValue fieldValue, string reason = "")
		   : base(resourceId, "FieldValue")
		{
			// A null levelCard is tolerated: element and object name become empty, the card type
			// null and the card id empty.
			string cardElement, cardId, objectName;
			Configuration.Setup.CardTypeSetup.CardType cardType;
			GetLevelCardParameters(levelCard, out cardElement, out cardId, out cardType, out objectName);
			// The count comes from the live field value, so InitializeParameters reports it
			// directly and never re-splits the text.
			InitializeParameters(resourceId, cardElement, cardId, cardType, objectName, fieldValue.FieldDefinition, fieldValue.ToString(), reason, fieldValue.Count().ToString());
			// Fill RelatedInfo
			this.RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField(cardType, fieldValue));

		}

		/// <summary>
		/// Shortcut constructor, used for specific exceptions regarding <see cref="ExceptionConstants.ResourceIds.InvalidValueDocumentCard"/>,
		/// <see cref="ExceptionConstants.ResourceIds.TooManyValuesDocumentCard"/>, <see cref="ExceptionConstants.ResourceIds.NotEnoughValuesDocumentCard"/> or 
		/// <see cref="ExceptionConstants.ResourceIds.MissingValuesDocumentCard"/>
		/// </summary>
		/// <param name="resourceId">Exception Resource ID</param>
		/// <param name="documentCard">The DocumentCard object where it is thrown</param>
		/// <param name="fieldValue">The FieldValue on which the exception is thrown</param>
		/// <param name="reason">The reason why the exception is thrown</param>
		public FieldValueException(ExceptionConstants.ResourceIds resourceId, DocumentCard documentCard, FieldValue fieldValue, string reason = "")
		   : base(resourceId, "FieldValue")
		{
			string cardElement, cardId;
			Configuration.Setup.CardTypeSetup.CardType cardType;
			GetDocumentCardParameters(documentCard, out cardElement, out cardId, out cardType);
			// A document card has no object name here, so the card element is passed in its place.
			InitializeParameters(resourceId, cardElement, cardId, cardType, cardElement, fieldValue.FieldDefinition, fieldValue.ToString(), reason, fieldValue.Count().ToString());
			// Fill RelatedInfo
			this.RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField(cardType, fieldValue));

		}


		/// <summary>
		/// Shortcut constructor, used for specific exceptions regarding <see cref="ExceptionConstants.ResourceIds.InvalidValueLevelCard"/>,
		/// <see cref="ExceptionConstants.ResourceIds.TooManyValuesLevelCard"/>, <see cref="ExceptionConstants.ResourceIds.NotEnoughValuesLevelCard"/> or 
		/// <see cref="ExceptionConstants.ResourceIds.MissingValuesLevelCard"/>
		/// </summary>
		/// <param name="resourceId">Exception Resource ID</param>
		/// <param name="fieldDefinition">The FieldDefinition where the value is defined</param>
		/// <param name="value">The value that is set</param>
		/// <param name="reason">The reason why the exception is thrown</param>
		/// <param name="levelCard">The LevelCard where it is thrown</param>
		public FieldValueException(ExceptionConstants.ResourceIds resourceId, IFieldDefinition fieldDefinition, object value, string reason, LevelCard levelCard)
		   : base(resourceId, "FieldValue")
		{
			// Stays empty when value is null or when formatting fails, so the exception can still
			// be built.
			var fieldValue = string.Empty;
			try
			{
				switch (value)
				{
					case null:
						break;
					// Lists are joined with the user's multi-value separator so the message shows
					// every value, for example "a, b" if the separator is ", ".
					case List<string> l:
						fieldValue = string.Join(Authorization.Current.MultiValueSeparator, l.ToArray());
						break;
					case List<DateTime> l:
						fieldValue = string.Join(Authorization.Current.MultiValueSeparator, l.ToArray());
						break;
					case List<decimal> l:
						fieldValue = string.Join(Authorization.Current.MultiValueSeparator, l.ToArray());
						break;
					default:
						fieldValue = value.ToString();
						break;
				}
			}
			catch { /* Proceed with empty value */ }
			GetLevelCardParameters(levelCard, out var cardElement, out var cardId, out var cardType, out var objectName);
			// An empty count tells InitializeParameters to derive the count by splitting
			// fieldValue.
			InitializeParameters(resourceId, cardElement, cardId, cardType, objectName, fieldDefinition, fieldValue, reason, string.Empty);
			// Fill RelatedInfo
			this.RelatedInfo.Add(RelatedInfoHelper.CreateRelatedInfoIshField(fieldDefinition, cardType, value));
		}
		#endregion

		#region Private Methods


		private static void GetLevelCardParameters(LevelCard levelCard, out string cardElement, out string cardId, out Configuration.Setup.CardTypeSetup.CardType cardType, out string objectName)
		{
			cardElement = levelCard?.Element ?? string.Empty;
			cardType = levelCard?.CardType;
			objectName = levelCard?.ObjectName ?? string.Empty;
			// Ids of zero or below are reported as an empty string rather than as a number.
			cardId = levelCard != null && levelCard.CardId > 0 ? levelCard.CardId.ToString() : string.Empty;
		}

		private static void GetDocumentCardParameters(DocumentCard documentCard, out string cardElement, out string cardId, out Configuration.Setup.CardTypeSetup.CardType cardType)
		{
			// Document cards never report a card id.
			cardId = string.Empty;
			cardElement = documentCard?.Element ?? string.Empty;
			cardType = documentCard?.CardType;
		}

		/// <summary>
		/// Sets relevant exception parameters
		/// </summary>
		private void InitializeParameters(ExceptionConstants.ResourceIds resourceId, string cardElement, string cardId,
										  Configuration.Setup.CardTypeSetup.CardType cardType, string objectName, IFieldDefinition fieldDefinition,
										  string fieldValue, string reason, string fieldValueCount)
		{
			// Only the four level-card resource ids are accepted; any other id, including the
			// document-card ids, throws NotImplementedException.
			switch (resourceId)
			{
				case ExceptionConstants.ResourceIds.InvalidValueLevelCard:
					SetParameter(ParameterNameValue, fieldValue);
					SetParameter(ParameterNameFieldName, fieldDefinition.Name);
					break;
				case ExceptionConstants.ResourceIds.MissingValueLevelCard:
					SetParameter(ParameterNameFieldName, fieldDefinition.Name);
					break;
				case ExceptionConstants.ResourceIds.NotEnoughValuesLevelCard:
					SetParameter(ParameterNameValue, fieldValue);
					SetParameter(ParameterNameFieldName, fieldDefinition.Name);
					SetParameter(ParameterNameValueSeparator, Authorization.Current.MultiValueSeparator);
					// An explicit count wins; otherwise empty text counts as 0 and anything else
					// is split on the separator with empty entries dropped, so "a;;b" with ";"
					// counts 2.
					if (fieldValueCount != string.Empty)
					{
						SetParameter(ParameterNameFieldValueCount, fieldValueCount);
					}
					else
					{
						if (fieldValue == string.Empty) SetParameter(ParameterNameFieldValueCount, "0");
						else
							SetParameter(ParameterNameFieldValueCount, fieldValue.Split(new string[] { Authorization.Current.MultiValueSeparator }, StringSplitOptions.RemoveEmptyEntries).Length.ToString());
					}
					break;
				case ExceptionConstants.ResourceIds.TooManyValuesLevelCard:
					SetParameter(ParameterNameValue, fieldValue);
					SetParameter(ParameterNameFieldName, fieldDefinition.Name);
					SetParameter(ParameterNameValueSeparator, Authorization.Current.MultiValueSeparator);
					if (fieldValueCount != string.Empty)
					{
						SetParameter(ParameterNameFieldValueCount, fieldValueCount);
					}
					else
					{
						if (fieldValue == string.Empty) SetParameter(ParameterNameFieldValueCount, "0");
						else
							SetParameter(ParameterNameFieldValueCount, fieldValue.Split(new string[] { Authorization.Current.MultiValueSeparator }, StringSplitOptions.RemoveEmptyEntries).Length.ToString());
					}
					break;
				default:
					throw new NotImplementedException("The FieldValueException can only be used for the following errors: InvalidValueLevelCard, MissingValueLevelCard, NotEnoughValuesLevelCard and TooManyValuesLevelCard.");
			}
			SetParameter(ParameterNameReason, reason);
			SetParameter(ParameterNameObject, objectName);

			// Card Info
			SetParameter(ParameterNameCardElement, cardElement);
			SetParameter(ParameterNameCardId, cardId);
			// The card type parameter is omitted, not set to empty, when no card type is known.
			if (cardType != null)
			{
				SetParameter(ParameterNameCardType, cardType.Element);
			}

			// Field Info
			SetParameter(ParameterNameFieldId, fieldDefinition.Id.ToString());
			SetParameter(ParameterNameFieldElement, fieldDefinition.Element);
			SetParameter(ParameterNameFieldType, fieldDefinition.Type.ToString());
			SetParameter(ParameterNameFieldMin, fieldDefinition.Min.ToString());
			SetParameter(ParameterNameFieldMax, fieldDefinition.Max.ToString());

			// The description is set now to avoid hidden exceptions when the log is written later on.
			try
			{
				// Any failure while building the description is swallowed so that the exception
				// can still be thrown.
				BaseDescription = ProjectConfiguration.Current.GetErrorDescription("en", this);
			}
			catch
			{
			}
		}

		#endregion
	}
}
