using System;
using System.Globalization;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using NotImplementedException = Dalvovia.Utilities.Common.Exceptions.NotImplementedException;

namespace Dalvovia.RalreRa.Core.Factories
{
    /// <summary>
    /// SDK factory to generate FilterFieldValue objects based on various input parameters
    /// </summary>
    public static class FilterFieldValueFactory
    {
        /// <summary>
        /// Create generic FilterFieldValue objects from strongly typed FieldValue object
        /// </summary>
        /// <param name="fieldValue">The field value to filter against</param>
        /// <param name="ishLevel">Level type of the FieldValue (Document, Folder...)</param>
        /// <returns>FilterFieldValue filter object containing the field value</returns>
        public static StringFilterFieldValue Generate(StringFieldValue fieldValue, ISHLevel ishLevel)
        {
            // The cast holds because a String field definition makes the central overload return a
            // StringFilterFieldValue; a definition of another type ends in an InvalidCastException
            // here.
            return (StringFilterFieldValue)Generate(fieldValue.FieldDefinition, ishLevel, fieldValue.Value, FilterFieldValueOperator.Equal);
        }

        /// <summary>
        /// Create generic FilterFieldValue objects from strongly typed FieldValue object
        /// </summary>
        /// <param name="fieldValue">The field value to filter against</param>
        /// <param name="ishLevel">Level type of the FilterFieldValue (Document, Folder...)</param>
        /// <returns>FilterFieldValue filter object containing the field value</returns>
        public static StringFilterFieldValue Generate(MultiStringFieldValue fieldValue, ISHLevel ishLevel)
        {
            // The multi-valued form wraps every value in one UniqueStringList and filters with In,
            // so a row matches if the field equals any of them.
            return (StringFilterFieldValue)Generate(fieldValue.FieldDefinition, ishLevel, new UniqueStringList(fieldValue.Value), FilterFieldValueOperator.In);
        }
        /// <summary>
        /// Create generic FilterFieldValue objects from strongly typed FieldValue object
        /// </summary>
        /// <param name="fieldValue">The field value to filter against</param>
        /// <param name="ishLevel">Level type of the FieldValue (Document, Folder...)</param>
        /// <returns>FilterFieldValue filter object containing the field value</returns>
        public static CardFilterFieldValue Generate(CardFieldValue fieldValue, ISHLevel ishLevel)
        {
            // Relies on the CardValues overload returning a CardFilterFieldValue for Card or
            // CardReference definitions; a String definition would return a StringFilterFieldValue and
            // the cast would fail.
            return (CardFilterFieldValue)Generate(fieldValue.FieldDefinition, ishLevel, fieldValue.Value, FilterFieldValueOperator.Equal);
        }

        /// <summary>
        /// Create generic FilterFieldValue objects from strongly typed FieldValue object
        /// </summary>
        /// <param name="fieldValue">The field value to filter against</param>
        /// <param name="ishLevel">Level type of the FilterFieldValue (Document, Folder...)</param>
        /// <returns>FilterFieldValue filter object containing the field value</returns>
        public static CardFilterFieldValue Generate(MultiCardFieldValue fieldValue, ISHLevel ishLevel)
        {
            // Uses In so that a row matching any of the card values is selected.
            return (CardFilterFieldValue)Generate(fieldValue.FieldDefinition, ishLevel, fieldValue.Value, FilterFieldValueOperator.In);
        }
        /// <summary>
        /// Create generic FilterFieldValue objects from strongly typed FieldValue object
        /// </summary>
        /// <param name="fieldValue">The field value to filter against</param>
        /// <param name="ishLevel">Level type of the FieldValue (Document, Folder...)</param>
        /// <returns>FilterFieldValue filter object containing the field value</returns>
        public static LOVFilterFieldValue Generate(LOVFieldValue fieldValue, ISHLevel ishLevel)
        {
            // Goes through the LOVValues overload, which accepts only LOV definitions and rejects
            // the like operators.
            return (LOVFilterFieldValue)Generate(fieldValue.FieldDefinition, ishLevel, new LOVValues(fieldValue.Value), FilterFieldValueOperator.Equal);
        }

        /// <summary>
        /// Create generic FilterFieldValue objects from strongly typed FieldValue object
        /// </summary>
        /// <param name="fieldValue">The field value to filter against</param>
        /// <param name="ishLevel">Level type of the FilterFieldValue (Document, Folder...)</param>
        /// <returns>FilterFieldValue filter object containing the field value</returns>
        public static LOVFilterFieldValue Generate(MultiLOVFieldValue fieldValue, ISHLevel ishLevel)
        {
            // Filters with In over all the values; the definition must be of type LOV or the call
            // throws NotImplementedException.
            return (LOVFilterFieldValue)Generate(fieldValue.FieldDefinition, ishLevel, fieldValue.Value, FilterFieldValueOperator.In);
        }
        /// <summary>
        /// Create a generic FilterFieldValue object whose basetype is string derived
        /// </summary>
        /// <param name="fieldElement">real value FieldElement representing the field element/name</param>
        /// <param name="ishLevel">ISHLevel enum value representing the business level</param>
        /// <param name="filterValue">value whose basetype is string</param>
        /// <returns>A generic FilterFieldValue object based on FieldElement, ISHLevel and a filterValue</returns>
        public static FilterFieldValue Generate(string fieldElement, ISHLevel ishLevel, string filterValue)
        {
            // Equal is the default operator when the caller gives none.
            return Generate(fieldElement, ishLevel, filterValue, FilterFieldValueOperator.Equal);
        }

        /// <summary>
        /// Create a generic FilterFieldValue object whose basetype is string derived
        /// </summary>
        /// <param name="fieldElement">real value FieldElement representing the field element/name</param>
        /// <param name="ishLevel">ISHLevel enum value representing the business level</param>
        /// <param name="filterValue">value whose basetype is string</param>
        /// <param name="filterFieldValueOperator">enum operator to define how propery is filtered (equals, in, like...)</param>
        /// <returns>A generic FilterFieldValue object based on FieldElement, ISHLevel and a filterValue</returns>
        public static FilterFieldValue Generate(string fieldElement, ISHLevel ishLevel, string filterValue, FilterFieldValueOperator filterFieldValueOperator)
        {
            // The element name is resolved through the current project configuration, so that
            // configuration must already be loaded and must know the element.
            return Generate(ProjectConfiguration.Current.GetFieldDefinition(fieldElement), ishLevel, filterValue, filterFieldValueOperator);
        }

        /// <summary>
        /// Create a generic FilterFieldValue object whose basetype is string derived
        /// </summary>
        /// <param name="fieldDefinition">FieldDefinition entry from the FieldsConfigSection</param>
        /// <param name="ishLevel">ISHLevel enum value representing the business level</param>
        /// <param name="filterValue">value whose basetype is string</param>
        /// <param name="filterFieldValueOperator">enum operator to define how propery is filtered (equals, in, like...)</param>
        /// <returns>A generic FilterFieldValue object based on FieldDefinition, ISHLevel and a filterValue</returns>
        public static FilterFieldValue Generate(IFieldDefinition fieldDefinition, ISHLevel ishLevel, string filterValue, FilterFieldValueOperator filterFieldValueOperator)
        {
            // A single value becomes a one-item list, so every string path ends in the same type
            // switch.
            return Generate(fieldDefinition, ishLevel, new UniqueStringList(filterValue), filterFieldValueOperator);
        }

        /// <summary>
        /// Create a generic FilterFieldValue object whose basetype is string derived
        /// </summary>
        /// <param name="fieldElement">real value FieldElement representing the field element/name</param>
        /// <param name="ishLevel">ISHLevel enum value representing the business level</param>
        /// <param name="filterValues">values whose basetype is string</param>
        /// <param name="filterFieldValueOperator">enum operator to define how propery is filtered (equals, in, like...)</param>
        /// <returns>A generic FilterFieldValue object based on FieldElement, ISHLevel and a filterValue</returns>
        public static FilterFieldValue Generate(string fieldElement, ISHLevel ishLevel, UniqueStringList filterValues, FilterFieldValueOperator filterFieldValueOperator)
        {
            return Generate(ProjectConfiguration.Current.GetFieldDefinition(fieldElement), ishLevel, filterValues, filterFieldValueOperator);
        }

        /// <summary>
        /// Create a generic FilterFieldValue object whose basetype is string derived
        /// </summary>
        /// <param name="fieldDefinition">FieldDefinition entry from the FieldsConfigSection</param>
        /// <param name="ishLevel">ISHLevel enum value representing the business level</param>
        /// <param name="filterValues">values whose basetype is string</param>
        /// <param name="filterFieldValueOperator">enum operator to define how propery is filtered (equals, in, like...)</param>
        /// <returns>A generic FilterFieldValue object based on FieldDefinition, ISHLevel and a filterValue</returns>
        public static FilterFieldValue Generate(IFieldDefinition fieldDefinition, ISHLevel ishLevel, UniqueStringList filterValues, FilterFieldValueOperator filterFieldValueOperator)
        {
            // Plain strings are treated as resolved values, not unique ids.
            return Generate(fieldDefinition, ishLevel, filterValues, filterFieldValueOperator, IshValueType.value);
        }

        /// <summary>
        /// Create a generic FilterFieldValue object whose basetype is string derived
        /// </summary>
        /// <param name="fieldDefinition">FieldDefinition entry from the FieldsConfigSection</param>
        /// <param name="ishLevel">ISHLevel enum value representing the business level</param>
        /// <param name="filterValues">values whose basetype is string</param>
        /// <param name="filterFieldValueOperator">enum operator to define how propery is filtered (equals, in, like...)</param>
        /// <param name="ishValueType">tell me about your contents, value or element</param>
        /// <returns>A generic FilterFieldValue object based on FieldDefinition, ISHLevel and a filterValue</returns>
        public static FilterFieldValue Generate(IFieldDefinition fieldDefinition, ISHLevel ishLevel, UniqueStringList filterValues, FilterFieldValueOperator filterFieldValueOperator, IshValueType ishValueType)
        {
            // The declared field type picks the concrete filter class; Boolean fields are filtered
            // as strings.
            switch (fieldDefinition.Type)
            {
                case FieldType.Card:
                case FieldType.CardReference:
                    {
                        // none is replaced with value, so Card and LOV filters always
                        // carry a definite value type.
                        if (ishValueType == IshValueType.none) ishValueType = IshValueType.value;
                        // Like gets its own class for cards; every other operator goes to the
                        // normal card filter.
                        if (filterFieldValueOperator == FilterFieldValueOperator.Like) return new CardLikeFilterFieldValue(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues, ishValueType);
                        return new CardFilterFieldValue(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues, ishValueType);
                    }
                case FieldType.LOV:
                    {
                        if (ishValueType == IshValueType.none) ishValueType = IshValueType.value;
                        // Like gets its own class for LOVs as well; CiLike is not tested here and
                        // goes to the normal LOV filter.
                        if (filterFieldValueOperator == FilterFieldValueOperator.Like) return new LOVLikeFilterFieldValue(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues, ishValueType);
                        return new LOVFilterFieldValue(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues, ishValueType);
                    }
                // The String, LongString, Date and Number filters do not take the value type, so
                // ishValueType has no effect on them.
                case FieldType.Text:
                case FieldType.MLText:
                case FieldType.Boolean:
                    return new StringFilterFieldValue(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues);
                case FieldType.LongText:
                    return new LongStringFilterFieldValue(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues);
                case FieldType.Date:
                    return new DateFilterFieldValue(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues);
                case FieldType.Number:
                    return new NumberFilterFieldValue(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues);
                default:
                    // A field type with no case here fails at once, so no filter is ever built for
                    // an unhandled type.
                    throw new NotImplementedException("Unknown field type '" + fieldDefinition.Type.ToString() + "'");
            }
        }

        /// <summary>
        /// Create a generic FilterFieldValue object whose basetype is derived as resolved LOVValue type.
        /// </summary>
        /// <param name="fieldElement">real value FieldElement representing the field element/name</param>
        /// <param name="ishLevel">ISHLevel enum value representing the business level</param>
        /// <param name="filterValue">value whose basetype is string</param>
        /// <returns>A generic FilterFieldValue object based on FieldElement, ISHLevel and a filterValue</returns>
        public static FilterFieldValue Generate(string fieldElement, ISHLevel ishLevel, LOVValue filterValue, FilterFieldValueOperator filterFieldValueOperator)
        {
            // A single LOVValue becomes a one-item LOVValues collection.
            return Generate(fieldElement, ishLevel, new LOVValues(filterValue), filterFieldValueOperator);
        }
        /// <summary>
        /// Create a generic FilterFieldValue object whose basetype is derived as resolved LOVValue type.
        /// </summary>
        /// <param name="fieldElement">real value FieldElement representing the field element/name</param>
        /// <param name="ishLevel">ISHLevel enum value representing the business level</param>
        /// <param name="filterValues">values whose basetype is string. Do not filter using the 'like' operator</param>
        /// <param name="filterFieldValueOperator">enum operator to define how propery is filtered (equals, in, like...). Only 'equal' or 'in' are supported. Using 'like' will throw an exception</param>
        /// <returns>A generic FilterFieldValue object based on FieldElement, ISHLevel and a filterValue</returns>
        public static FilterFieldValue Generate(string fieldElement, ISHLevel ishLevel, LOVValues filterValues, FilterFieldValueOperator filterFieldValueOperator)
        {
            return Generate(ProjectConfiguration.Current.GetFieldDefinition(fieldElement), ishLevel, filterValues, filterFieldValueOperator);
        }
        /// <summary>
        /// Create a generic FilterFieldValue object whose basetype is derived as resolved LOVValue type.
        /// </summary>
        /// <param name="fieldDefinition">IFieldDefinition entry straight from the project configuration</param>
        /// <param name="ishLevel">ISHLevel enum value representing the business level</param>
        /// <param name="filterValues">values whose basetype is string. Do not filter using the 'like' operator</param>
        /// <param name="filterFieldValueOperator">enum operator to define how propery is filtered (equals, in, like...). Only 'equal' or 'in' are supported. Using 'like' will throw an exception</param>
        /// <returns>A generic FilterFieldValue object based on FieldElement, ISHLevel and a filterValue</returns>
        public static FilterFieldValue Generate(IFieldDefinition fieldDefinition, ISHLevel ishLevel, LOVValues filterValues, FilterFieldValueOperator filterFieldValueOperator)
        {
            // Only LOV definitions accept resolved LOVValue objects; any other type throws
            // NotImplementedException.
            if (fieldDefinition.Type == FieldType.LOV)
            {
                // Both Like and CiLike are rejected, because pattern matching is not allowed on
                // resolved LOV objects.
                if (filterFieldValueOperator == FilterFieldValueOperator.Like || filterFieldValueOperator == FilterFieldValueOperator.CiLike)
                    throw new InvalidOperatorForFieldTypeException(filterFieldValueOperator.ToString().ToLower(CultureInfo.InvariantCulture), fieldDefinition.Name, "When filtering with resolved LOVValue objects, the '" + filterFieldValueOperator.ToString().ToLower(CultureInfo.InvariantCulture) + "' operator is not allowed.", fieldDefinition.Id.ToString(CultureInfo.InvariantCulture), fieldDefinition.Element, fieldDefinition.Type.ToString());
                return new LOVFilterFieldValue(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues);
            }
            throw new NotImplementedException("Unknown field type '" + fieldDefinition.Type.ToString() + "'");
        }

        /// <summary>
        /// Create a generic FilterFieldValue object whose basetype is derived as resolved CardValue type.
        /// </summary>
        /// <param name="fieldElement">real value FieldElement representing the field element/name</param>
        /// <param name="ishLevel">ISHLevel enum value representing the business level</param>
        /// <param name="filterValue">value whose basetype is string</param>
        /// <returns>A generic FilterFieldValue object based on FieldElement, ISHLevel and a filterValue</returns>
        public static FilterFieldValue Generate(string fieldElement, ISHLevel ishLevel, CardValue filterValue)
        {
            // Without an operator the card value must be equal, as for the string overload.
            return Generate(fieldElement, ishLevel, filterValue, FilterFieldValueOperator.Equal);
        }
        public static FilterFieldValue Generate(string fieldElement, ISHLevel ishLevel, CardValue filterValue, FilterFieldValueOperator filterFieldValueOperator)
        {
            // The CardValues constructor is called with the flag false; what that flag controls is
            // not shown here.
            return Generate(fieldElement, ishLevel, new CardValues(filterValue, false), filterFieldValueOperator);
        }
        /// <summary>
        /// Create a generic FilterFieldValue object whose basetype is derived as resolved CardValue type.
        /// </summary>
        /// <param name="fieldDefinition">IFieldDefinition entry straight from the project configuration</param>
        /// <param name="ishLevel">ISHLevel enum value representing the business level</param>
        /// <param name="filterValue">value whose basetype is string</param>
        /// <returns>A generic FilterFieldValue object based on FieldElement, ISHLevel and a filterValue</returns>
        public static FilterFieldValue Generate(IFieldDefinition fieldDefinition, ISHLevel ishLevel, CardValue filterValue, FilterFieldValueOperator filterFieldValueOperator)
        {
            return Generate(fieldDefinition, ishLevel, new CardValues(filterValue, false), filterFieldValueOperator);
        }
        /// <summary>
        /// Create a generic FilterFieldValue object whose basetype is derived as resolved CardValue type.
        /// </summary>
        /// <param name="fieldElement">real value FieldElement representing the field element/name</param>
        /// <param name="ishLevel">ISHLevel enum value representing the business level</param>
        /// <param name="filterValues">values whose basetype is string. Do not filter using the 'like' operator</param>
        /// <param name="filterFieldValueOperator">enum operator to define how propery is filtered (equals, in, like...). Only 'equal' or 'in' are supported. Using 'like' will throw an exception</param>
        /// <returns>A generic FilterFieldValue object based on FieldElement, ISHLevel and a filterValue</returns>
        public static FilterFieldValue Generate(string fieldElement, ISHLevel ishLevel, CardValues filterValues, FilterFieldValueOperator filterFieldValueOperator)
        {
            return Generate(ProjectConfiguration.Current.GetFieldDefinition(fieldElement), ishLevel, filterValues, filterFieldValueOperator);
        }
        /// <summary>
        /// Create a generic FilterFieldValue object whose basetype is derived as resolved CardValue type.
        /// </summary>
        /// <param name="fieldDefinition">IFieldDefinition entry straight from the project configuration</param>
        /// <param name="ishLevel">ISHLevel enum value representing the business level</param>
        /// <param name="filterValues">values whose basetype is string. Do not filter using the 'like' operator</param>
        /// <param name="filterFieldValueOperator">enum operator to define how propery is filtered (equals, in, like...). Only 'equal' or 'in' are supported. Using 'like' will throw an exception</param>
        /// <returns>A generic FilterFieldValue object based on FieldElement, ISHLevel and a filterValue</returns>
        public static FilterFieldValue Generate(IFieldDefinition fieldDefinition, ISHLevel ishLevel, CardValues filterValues, FilterFieldValueOperator filterFieldValueOperator)
        {
            // Card and CardReference keep the CardValue objects, while a String field filters on
            // their Element strings.
            switch (fieldDefinition.Type)
            {
                case FieldType.Card:
                case FieldType.CardReference:
                    // Pattern operators are rejected for resolved cards, just as for LOVs.
                    if (filterFieldValueOperator == FilterFieldValueOperator.Like || filterFieldValueOperator == FilterFieldValueOperator.CiLike)
                        throw new InvalidOperatorForFieldTypeException(filterFieldValueOperator.ToString().ToLower(CultureInfo.InvariantCulture), fieldDefinition.Name, "When filtering with resolved CardValue objects, the '" + filterFieldValueOperator.ToString().ToLower(CultureInfo.InvariantCulture) + "' operator is not allowed.", fieldDefinition.Id.ToString(CultureInfo.InvariantCulture), fieldDefinition.Element, fieldDefinition.Type.ToString());
                    return new CardFilterFieldValue(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues);
                case FieldType.Text:
                    {
                        // Collecting into a UniqueStringList means cards that share an Element
                        // should give a single filter value.
                        var list = new UniqueStringList();
                        foreach (CardValue item in filterValues)
                        {
                            list.Add(item.Element);
                        }
                        return new StringFilterFieldValue(fieldDefinition, ishLevel, filterFieldValueOperator, list);
                    }
                default:
                    throw new NotImplementedException("Unknown field type '" + fieldDefinition.Type.ToString() + "'");
            }
        }
    }
}
