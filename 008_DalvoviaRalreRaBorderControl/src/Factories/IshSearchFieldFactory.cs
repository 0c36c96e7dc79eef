/*
 * Builds search condition values and sort field objects from field names and raw strings. The
 * GenerateIshSearchFieldValue overloads funnel into one path. A single string is wrapped into a
 * list, and the special ISHANYWHERE names are handled without configuration. Any other field name
 * is resolved to an IFieldDefinition, the requested value type is validated, and the field type
 * selects the value class. For Card and LOV fields given in element form, each entry is first
 * translated to its value form. Sort fields are chosen the same way, with ISHSCORE handled
 * specially.
 */
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.Search;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.BorderControl.Factories
{
    /// <summary>
    /// Customized for every complex RalreRa object
    /// </summary>
    static class IshSearchFieldFactory
    {
        #region IshSearchFieldValue
        /// <summary>
        /// Validation runs first, so an unsupported value type throws before any parsing is
        /// attempted.
        /// </summary>
        public static IshSearchFieldValue GenerateIshSearchFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, IshSearchOperator ishSearchOperator, List<string> value, IshValueType ishValueType)
        {
            ValidateIshValueType(fieldDefinition, ishValueType);

            switch (fieldDefinition.Type)
            {
                case FieldType.Date:
                    return new IshSearchDateFieldValue(fieldDefinition, ishLevel, ishSearchOperator, value);
                case FieldType.Number:
                    return new IshSearchNumberFieldValue(fieldDefinition, ishLevel, ishSearchOperator, value);
                case FieldType.Card:
                    // For card fields given as element, each entry is parsed against the field's
                    // possible members and replaced by its value-form text. The original entry is
                    // kept when parsing returns null or empty text, or throws. The resulting
                    // search value is always string-based.
                    if (ishValueType == IshValueType.element)
                    {
                        List<string> overriddenValueList = new List<string>();
                        foreach (var innerItem in value)
                        {
                            try
                            {
                                string overriddenValue =
                                    CardValueParser.ParseCardValue("value", innerItem, fieldDefinition.PossibleMembers, true, false)?.ToString(IshValueType.value);
                                    overriddenValueList.Add(string.IsNullOrEmpty(overriddenValue) ? innerItem : overriddenValue);
                            }
                            catch
                            {
                                overriddenValueList.Add(innerItem);
                            }

                        }
                        // Only the local reference is replaced with a new list, so the caller's
                        // list is left unchanged.
                        value = overriddenValueList;
                    }
                    return new IshSearchStringFieldValue(fieldDefinition, ishLevel, ishSearchOperator, value);
                case FieldType.LOV:
                    if (ishValueType == IshValueType.element)
                    {
                        List<string> overriddenValueList = new List<string>();
                        foreach (var innerItem in value)
                        {
                            try
                            {
                                // Looks the entry up in the field's LOV definition and takes its
                                // Value. The fallback to the original entry is the same as for
                                // card fields.
                                string overriddenValue = LOVValueParser.ParseLOVValue("value", fieldDefinition.LovDefinition, innerItem, true, true)?.Value;
                                overriddenValueList.Add(string.IsNullOrEmpty(overriddenValue) ? innerItem : overriddenValue);
                            }
                            catch
                            {
                                overriddenValueList.Add(innerItem);
                            }
                        }
                        value = overriddenValueList;
                    }
                    return new IshSearchStringFieldValue(fieldDefinition, ishLevel, ishSearchOperator, value);

                // Boolean, card-reference, text and any other field types are searched as strings,
                // with the values passed through unchanged.
                case FieldType.Boolean:
                case FieldType.CardReference:
                case FieldType.Text:
                default:
                    return new IshSearchStringFieldValue(fieldDefinition, ishLevel, ishSearchOperator, value);
            }                       
        }

        /// <summary>
        /// Throws InvalidValueTypeForFieldTypeException when the value type is not allowed.
        /// Metadata-bound fields accept id, element or value whatever their type. Unbound Card and
        /// LOV fields accept value or element, and every other unbound type accepts only value.
        /// </summary>
        private static void ValidateIshValueType(IFieldDefinition fieldDefinition, IshValueType ishValueType)
        {
            if(MetadataBindingHelper.IsFieldBound(fieldDefinition.Element))
            {
                switch (ishValueType)
                {
                    case IshValueType.id:
                    case IshValueType.element:
                    case IshValueType.value:
                        // valid
                        break;
                    default:
                        throw new InvalidValueTypeForFieldTypeException(ishValueType.ToString(), fieldDefinition.Name, $"Field has configured metadata binding and it's value type can only be 'id', 'element' or 'value'.", IshConverter.ToString(fieldDefinition.Id), fieldDefinition.Element, fieldDefinition.Type.ToString());
                }
                // Returning here skips the type-based check for bound fields. For example, a bound
                // Text field accepts element, while an unbound Text field would throw.
                return;
            }

            switch (fieldDefinition.Type)
            {
                case FieldType.Card:
                case FieldType.LOV:
                    // Rejects id and any other value type besides value and element.
                    if (ishValueType != IshValueType.value && ishValueType != IshValueType.element)
                        throw new InvalidValueTypeForFieldTypeException(ishValueType.ToString(), fieldDefinition.Name, $"The search by field type '{fieldDefinition.Type}' with the value type '{ishValueType}' is not supported. The allowed value types are 'element' or 'value'.", IshConverter.ToString(fieldDefinition.Id), fieldDefinition.Element, fieldDefinition.Type.ToString());
                    break;
                case FieldType.Boolean:
                case FieldType.CardReference:
                case FieldType.Text:
                default:
                    // For example, an unbound Date field requested with element throws here.
                    if (ishValueType != IshValueType.value)
                        throw new InvalidValueTypeForFieldTypeException(ishValueType.ToString(), fieldDefinition.Name, $"The search by field type '{fieldDefinition.Type}' with the value type '{ishValueType}' is not supported. The allowed value type is 'value'.", IshConverter.ToString(fieldDefinition.Id), fieldDefinition.Element, fieldDefinition.Type.ToString());
                    break;
            }
        }

        public static IshSearchFieldValue GenerateIshSearchFieldValue(string fieldElement, ISHLevel ishLevel, IshSearchOperator ishSearchOperator, List<string> value, IshValueType ishValueType)
        {
            // Resolves field definitions against the current project configuration.
            return IshSearchFieldFactory.GenerateIshSearchFieldValue(fieldElement, ishLevel, ishSearchOperator, value, ishValueType, ProjectConfiguration.Current);
        }

        public static IshSearchFieldValue GenerateIshSearchFieldValue(string fieldElement, ISHLevel ishLevel, IshSearchOperator ishSearchOperator, List<string> value, IshValueType ishValueType, IProjectConfiguration configuration)
        {
            // The two special names are matched case-insensitively and never looked up in
            // configuration, so their value type is ignored and not validated.
            if (string.Equals(fieldElement, "ISHANYWHERE", System.StringComparison.OrdinalIgnoreCase))
            {
                return new IshSearchFieldAnywhere(fieldElement, ishLevel, ishSearchOperator, value);
            }
            else if (string.Equals(fieldElement, "ISHANYWHEREINCONTENT", System.StringComparison.OrdinalIgnoreCase))
            {
                return new IshSearchFieldAnywhereInContentFieldValue(fieldElement, ishLevel, ishSearchOperator, value);
            }
            // Any other field name is looked up in the given configuration, then validated and
            // built by the definition-based overload.
            return GenerateIshSearchFieldValue(configuration.GetFieldDefinition(fieldElement), ishLevel, ishSearchOperator, value, ishValueType);
        }

        /// <summary>
        /// GenerateIshSearchFieldValue when value is string, which is not affected from ValueType. This should only be used for replacement of old old implementation of IshSearch(). 
        /// All new call should refers to directly call IshSearch([FileType], [LevelType], [Operator], [szlistValue], [ValueType])
        /// </summary>
        public static IshSearchFieldValue GenerateIshSearchFieldValue(string fieldElement, ISHLevel ishLevel, IshSearchOperator ishSearchOperator, string value, IshValueType ishValueType)
        {
            return IshSearchFieldFactory.GenerateIshSearchFieldValue(fieldElement, ishLevel, ishSearchOperator, value, ishValueType, ProjectConfiguration.Current);
        }

        /// <summary>
        /// GenerateIshSearchFieldValue when value is string, which is not affected from ValueType. This should only be used for replacement of old old implementation of IshSearch(). 
        /// All new call should refers to directly call IshSearch([FileType], [LevelType], [Operator], [szlistValue], [ValueType])
        /// </summary>
        public static IshSearchFieldValue GenerateIshSearchFieldValue(string fieldElement, ISHLevel ishLevel, IshSearchOperator ishSearchOperator, string value, IshValueType ishValueType, IProjectConfiguration configuration)
        {
            // The single string becomes a one-element list, so it goes through the same validation
            // and per-entry translation as list input.
            List<string> lst = new List<string> { value };
            return IshSearchFieldFactory.GenerateIshSearchFieldValue(fieldElement, ishLevel, ishSearchOperator, lst, ishValueType, configuration);
        }
        #endregion


        public static IshSearchSortField GenerateIshSearchSortField(string fieldElement, string ishLevel, string ishSortOrder)
        {
            // ISHSCORE sorts by score and does not look up a field definition.
            if (string.Equals(fieldElement, "ISHSCORE", System.StringComparison.OrdinalIgnoreCase))
            {
                return new IshSearchScoreSortField(fieldElement, ishLevel, ishSortOrder);
            }

            IFieldDefinition fieldDefinition = ProjectConfiguration.Current.GetFieldDefinition(fieldElement);

            // Number and date fields get typed sort classes; every other field type sorts as a
            // string.
            switch (fieldDefinition.Type)
            {
                case FieldType.Number:
                    return new IshSearchNumberSortField(fieldDefinition, ishLevel, ishSortOrder);
                case FieldType.Date:
                    return new IshSearchDateSortField(fieldDefinition, ishLevel, ishSortOrder);
                default:
                    return new IshSearchStringSortField(fieldDefinition, ishLevel, ishSortOrder);
            }
        }
    }
}
