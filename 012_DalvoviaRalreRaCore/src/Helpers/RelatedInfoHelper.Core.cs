using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Helpers
{
    /// <summary>
    /// Helper that creates <see cref="RelatedInfo"/> data so that thrown exceptions contain enough information for troubleshooting/fixing
    /// </summary>
    public static class RelatedInfoHelper
    {
        /// <summary>
        /// Creat the <see cref="RelatedInfoIshField"/> based on a <see cref="FieldValue"/>
        /// </summary>
        /// <param name="cardType">Any <see cref="CardType"/> works, because ISH-Level information is stored in the field's value.</param>
        /// <param name="fieldValue">the <see cref="FieldValue"/> subclass like StringFieldValue and StringListFieldValue/DateTimeFieldValue and DateTimeListFieldValue</param>
        /// <returns>returns a single FieldValueInfo object ready to be added the RelatedInfo collection.</returns>
        public static RelatedInfoIshField CreateRelatedInfoIshField(CardType cardType, FieldValue fieldValue)
        {
            // Only the card type's IshLevel is used.
            return CreateRelatedInfoIshField(cardType.IshLevel, fieldValue);
        }

        /// <summary>
        /// Creat the <see cref="RelatedInfoIshField"/> based on a <see cref="FieldValue"/>
        /// </summary>
        /// <param name="ishLevel">The <see cref="ISHLevel"/> for the value</param>
        /// <param name="fieldValue">the <see cref="FieldValue"/> subclass like StringFieldValue and StringListFieldValue/DateTimeFieldValue and DateTimeListFieldValue</param>
        /// <returns>returns a single FieldValueInfo object ready to be added the RelatedInfo collection.</returns>
        public static RelatedInfoIshField CreateRelatedInfoIshField(ISHLevel ishLevel, FieldValue fieldValue)
        {
            // The value and its type come from the field value itself, read with
            // IshValueType.value.
            object value = FieldValueToObject(fieldValue, out var valueType);
            return CreateRelatedInfoIshField(fieldValue.FieldDefinition.Element, ishLevel, valueType, value);
        }


        /// <summary>
        /// Creat the <see cref="RelatedInfoIshField"/> based on a <see cref="IFieldDefinition"/>, <see cref="CardType"/> and value
        /// </summary>
        /// <param name="fieldDefinition">The <see cref="IFieldDefinition"/> affected</param>
        /// <param name="cardType">The <see cref="CardType"/> the fielddefinition is used on, value can be null for Card fieldtypes, but not necessarily (user types change a card toType)</param>
        /// <param name="value">Any .Net system supported value, e.g <see cref="string"/>, <see cref="int"/>, <see cref="DateTime"/></param>
        /// <returns>returns a single FieldValueInfo object ready to be added the RelatedInfo collection.</returns>
        public static RelatedInfoIshField CreateRelatedInfoIshField(IFieldDefinition fieldDefinition, CardType cardType, object value)
        {
            // Without a card type the ISH level is written as an empty string instead of being
            // looked up.
            if (cardType == null) // Field doesn't exist in a cardtype (like cardkey), value can be null
            {
                var valueType = GetValueType(fieldDefinition, value);
                return new RelatedInfoIshField(fieldDefinition.Element, string.Empty, valueType, value);
            }
            return CreateRelatedInfoIshField(fieldDefinition, cardType.IshLevel, value);
        }


        /// <summary>
        /// Creat the <see cref="RelatedInfoIshField"/> based on a <see cref="IFieldDefinition"/>, <see cref="ISHLevel"/> enum and value
        /// </summary>
        /// <param name="fieldDefinition">The <see cref="IFieldDefinition"/> affected></param>
        /// <param name="ishLevel">The <see cref="ISHLevel"/> for the value</param>
        /// <param name="value">Any .Net system supported value, e.g <see cref="string"/>, <see cref="int"/>, <see cref="DateTime"/></param>
        /// <returns>returns a single FieldValueInfo object ready to be added the RelatedInfo collection.</returns>
        public static RelatedInfoIshField CreateRelatedInfoIshField(IFieldDefinition fieldDefinition, ISHLevel ishLevel, object value)
        {
            var valueType = GetValueType(fieldDefinition, value);
            return CreateRelatedInfoIshField(fieldDefinition.Element, ishLevel, valueType, value);
        }

        /// <summary>
        /// Simplest CreateFieldValueInfo method without any .Net value type support.
        /// </summary>
        /// <param name="fieldElement">The <see cref="string"/> containing the value of <see cref="IFieldDefinition.Element"/></param>
        /// <param name="ishLevel">The <see cref="ISHLevel"/> for the value</param>
        /// <param name="value">the <see cref="string"/> value for the field without Element and ISHLevel information.</param>
        /// <returns>returns a single FieldValueInfo object ready to be added the RelatedInfo collection.</returns>
        public static RelatedInfoIshField CreateRelatedInfoIshField(string fieldElement, ISHLevel ishLevel, string value)
        {
            // The type is fixed to string, so a null value still reports string.
            return CreateRelatedInfoIshField(fieldElement, ishLevel, typeof(string), value);
        }

        /// <summary>
        /// Advanced CreateFieldValueInfo methods with .Net typed value parameter.
        /// </summary>
        /// <param name="fieldElement">The <see cref="string"/> containing the value of <see cref="IFieldDefinition.Element"/></param>
        /// <param name="ishLevel">The <see cref="ISHLevel"/> for the field</param>
        /// <param name="valueType">The <see cref="Type"/> to indicate the <see cref="object"/> parameter type</param>
        /// <param name="value">The field value object (which is .Net typeless), <see cref="CreateRelatedInfoIshField(string,Dalvovia.RalreRa.Configuration.ISHLevel,string)"/> variant calls this method with typeof(string) and the value as string object</param>
        /// <returns>returns a single FieldValueInfo object ready to be added the RelatedInfo collection.</returns>
        public static RelatedInfoIshField CreateRelatedInfoIshField(string fieldElement, ISHLevel ishLevel, Type valueType, object value)
        {
            // Stored as the level's attribute string, not the enum name.
            string ishLevelAsString = Dalvovia.RalreRa.Configuration.Enumerations.GetISHLevelAttribute(ishLevel);
            return new RelatedInfoIshField(fieldElement, ishLevelAsString, valueType, value);
        }

        /// <summary>
        /// Gets the Type of the value based on fieldDefinition and value
        /// </summary>
        /// <param name="fieldDefinition">The <see cref="IFieldDefinition"/> affected></param>
        /// <param name="value">Any .Net system supported value, e.g <see cref="string"/>, <see cref="int"/>, <see cref="DateTime"/></param>
        /// <returns>Returns the type of the passed value, or fieldDefintion.Type in case the value is empty and can therefore not reveal the field value's type</returns>
        private static Type GetValueType(IFieldDefinition fieldDefinition, object value)
        {
            // A non-null value's runtime type wins over the field definition, e.g. an int passed
            // for a Number field reports Int32, not decimal.
            if (value != null)
            {
                return value.GetType();
            }

            // For null, Number maps to decimal, Date to DateTime, and all other types, card fields
            // included, to string. Multi-value fields get the matching List<T>.
            switch (fieldDefinition.Type)
            {
                case FieldType.Number:
                {
                    return fieldDefinition.IsMultiValue() ? typeof(List<decimal>) : typeof(decimal);
                }
                case FieldType.Date:
                {
                    return fieldDefinition.IsMultiValue() ? typeof(List<DateTime>) : typeof(DateTime);
                }
                default:
                {
                    return fieldDefinition.IsMultiValue() ? typeof(List<string>) : typeof(string);
                }
            }
        }

        /// <summary>
        /// Internal method to get workable value from a <see cref="FieldValue"/>'s internal value
        /// </summary>
        /// <param name="fieldValue"></param>
        /// <param name="type">The returned <see cref="Type"/> associated with the retuned object</param>
        /// <returns>The value to be used in the associated <see cref="RelatedInfoIshField"/></returns>
        private static object FieldValueToObject(FieldValue fieldValue, out Type type)
        {
            object value = fieldValue.ToObject(IshValueType.value, out type);
            // Only string field values turn null into an empty string; others pass null through,
            // and type stays whatever ToObject reported.
            if (fieldValue is StringFieldValue && value == null)
            {
                return string.Empty; // Return "empty" string instead of "null"
            }
            return value;
        }
    }
}
