/*
 * Declares the conversions between IshField objects and typed values: getters that read a field as
 * a string, date, number, LOV value, card value or version, in single and list forms, plus
 * factories that build IshField and FieldValue instances from an element or field definition, a
 * level, a raw value and a value type. The single date and number getters return nullable types,
 * so an absent value can be told apart from zero or a default date.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.MetadataBinding;
using Dalvovia.RalreRa.BorderControl.Validation;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;

namespace Dalvovia.RalreRa.BorderControl.Fields
{
    public interface IIshFieldHelper
    {
        List<string> GetMultiStringFieldValue(IshField field);
        string GetLongStringFieldValue(IshField field);
        List<DateTime> GetMultiDateFieldValue(IshField field);
        List<decimal> GetMultiNumberFieldValue(IshField field);
        List<LOVValue> GetMultiLovFieldValue(IshField field);
        List<CardValue> GetMultiCardFieldValue(IshField field);
        List<string> GetMultiVersionFieldValue(IshField field);

        string GetVersionFieldValue(IshField field);
        string GetStringFieldValue(IshField field);
        DateTime? GetDateFieldValue(IshField field);
        decimal? GetNumberFieldValue(IshField field);
        LOVValue GetLovFieldValue(IshField field);
        CardValue GetCardFieldValue(IshField field);

        IshFieldTags GetIshFieldTags(IshField field);
        IshFieldTag GetIshFieldTag(IshField field);

        IshRequestedFields GetRevisionRequestedMetadata();

        /// <summary>
        /// Both overloads take the same definition, level, value type and object name and differ
        /// only in whether the raw value arrives as a string or as an arbitrary object.
        /// </summary>
        FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, string value, IshValueType ishValueType, string objectName);
        FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, object value, IshValueType ishValueType, string objectName);
        IshValueType ValidateValueType(IFieldDefinition fieldDefinition, IshValueType ishValueType);

        IshField CreateIshField(string element, ISHLevel ishLevel, object value, IshValueType ishValueType, string objectName);
        IshRequiredCurrentField CreateIshRequiredCurrentField(string element, ISHLevel ishLevel, object value, IshValueType ishValueType, string objectName);
    }
}
