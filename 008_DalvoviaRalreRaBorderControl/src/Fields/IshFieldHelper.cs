/*
 * Converts between IshField objects and plain .NET values for plugins and callers. The getters
 * cast a field's FieldValue to its concrete value class and return the contents, converting dates
 * to UTC. The two CreateFieldValue overloads build a FieldValue from an object or a string:
 * ValidateValueType runs first and fixes the value type, then the definition's type and
 * multi-value flag choose a parser, and FieldValueFactory builds the result. Configuration comes
 * from the constructor or, if none was given, from ProjectConfiguration.Current. Errors in the
 * list and single-value creation paths are rethrown as InvalidFieldValueException with the
 * definition, level, value and object name attached.
 */
using Dalvovia.RalreRa.BorderControl.MetadataBinding;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.RalreRa.BorderControl.Helpers;

namespace Dalvovia.RalreRa.BorderControl.Fields {
    
	public class IshFieldHelper : IIshFieldHelper {
        
        private static readonly ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create();
        private readonly IProjectConfiguration _configuration;

        /// <summary>
        /// Resolved on every read rather than cached, so a helper built without a configuration
        /// always uses whatever ProjectConfiguration.Current is at call time, including for each
        /// FieldValueFactory it creates.
        /// </summary>
        private IProjectConfiguration Configuration {
            get { return _configuration ?? ProjectConfiguration.Current; }
        }

        public IshFieldHelper(IProjectConfiguration configuration = null)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Preferred method for custom plugins to get the value of a multistring field
        /// </summary>
        public List<string> GetMultiStringFieldValue(IshField field) {
            // A hard cast: a field holding another value class throws InvalidCastException, and a
            // field with a null FieldValue throws NullReferenceException on .Value; the same holds
            // for the other typed getters below.
            return ((MultiStringFieldValue)field.FieldValue).Value;
        }

        /// <summary>
        /// Preferred method for custom plugins to get the value of a multiversion field
        /// </summary>
        public List<string> GetMultiVersionFieldValue(IshField field) {
            // Multi-version values are stored as MultiStringFieldValue, so this reads them exactly
            // like GetMultiStringFieldValue.
            return ((MultiStringFieldValue)field.FieldValue).Value;
        }

        /// <summary>
        /// Preferred method for custom plugins to get the value of a longstring field
        /// </summary>
        public string GetLongStringFieldValue(IshField field) {
            // ToLongText returns null when the stored text is null, otherwise the value's ToString
            // text.
            return ToLongText(((LongStringFieldValue) field.FieldValue));
        }

        /// <summary>
        /// Good method for custom plugins to get the value of a multidate field
        /// IMPORTANT: converts the DateTime from the .Value to .UniversalTime!!!
        /// </summary>
        public List<DateTime> GetMultiDateFieldValue(IshField field) {
            List<DateTime> fieldValues = ((MultiDateFieldValue) field.FieldValue).Value;
            // A null list stays null through the null-conditional. Otherwise a new list is built:
            // Local and Unspecified kinds are shifted to UTC by the machine offset, and Utc values
            // are unchanged.
            return fieldValues?.Select(v => v.ToUniversalTime()).ToList();
        }

        /// <summary>
        /// Preferred method for custom plugins to get the value of a multinumber field
        /// </summary>
        public List<decimal> GetMultiNumberFieldValue(IshField field) {
            return ((MultiNumberFieldValue)field.FieldValue).Value;
        }

        /// <summary>
        /// Preferred method for custom plugins to get the value of a multilov field
        /// </summary>
        public List<LOVValue> GetMultiLovFieldValue(IshField field) {
            // GetList copies the items into a new List, so changing the result does not touch the
            // field's LOVValues collection.
            return GetList(((MultiLOVFieldValue)field.FieldValue).Value.GetEnumerator());
        }

        /// <summary>
        /// Preferred method for custom plugins to get the value of a multicard field
        /// </summary>
        public List<CardValue> GetMultiCardFieldValue(IshField field) {
            return GetList(((MultiCardFieldValue)field.FieldValue).Value.GetEnumerator());
        }

        /// <summary>
        /// Preferred method for custom plugins to get the value of a string field
        /// </summary>
        public string GetStringFieldValue(IshField field) {
            return ((StringFieldValue)field.FieldValue).Value;
        }

        /// <summary>
        /// Preferred method for custom plugins to get the value of a version field
        /// </summary>
        public string GetVersionFieldValue(IshField field) {
            // Version values are stored as StringFieldValue, the same as plain strings.
            return ((StringFieldValue)field.FieldValue).Value;
        }

        /// <summary>
        /// Preferred method for custom plugins to get the value of a date field
        /// IMPORTANT: converts the DateTime from the .Value to .UniversalTime!!!
        /// </summary>
        public DateTime? GetDateFieldValue(IshField field) {
            DateTime? fieldValue = ((DateFieldValue)field.FieldValue).Value;
            // A null date stays null; a value is converted to UTC as in GetMultiDateFieldValue.
            return fieldValue?.ToUniversalTime();
        }

        /// <summary>
        /// Preferred method for custom plugins to get the value of a number field
        /// </summary>
        public decimal? GetNumberFieldValue(IshField field) {
            return ((NumberFieldValue)field.FieldValue).Value;
        }

        /// <summary>
        /// Preferred method for custom plugins to get the value of a lov field
        /// </summary>
        public LOVValue GetLovFieldValue(IshField field) {
            return ((LOVFieldValue)field.FieldValue).Value;
        }

        /// <summary>
        /// Preferred method for custom plugins to get the value of a card field
        /// </summary>
        public CardValue GetCardFieldValue(IshField field) {
            return ((CardFieldValue)field.FieldValue).Value;
        }

        public IshFieldTags GetIshFieldTags(IshField field) {
            // Always yields exactly one entry; when the field has no value, GetIshFieldTag returns
            // null and that null is the entry.
            return new IshFieldTags() { List = { GetIshFieldTag(field) } };
        }

        public IshFieldTag GetIshFieldTag(IshField field) {
            FieldValue fieldValue = field.FieldValue;
            // No value means no tag, not an empty tag.
            if (fieldValue == null) { return null; }

            IEnumerable<ITag> tags;
            // Multi-value fields are read as MultiStringFieldValue and single ones as
            // StringFieldValue, one Tag per string. Select is deferred, so the Tags are created
            // when the sequence is enumerated.
            if (fieldValue.FieldDefinition.IsMultiValue()) {
                tags = ((MultiStringFieldValue) fieldValue).Value.Select(i => new Tag(i));
            }
            else {
                StringFieldValue stringFieldValue = (StringFieldValue) fieldValue;
                tags = new List<ITag>() {new Tag(stringFieldValue.Value),};
            }

            // The level is passed as the enum's name text.
            return new IshFieldTag(field.Element, field.IshLevel.ToString(), tags);
        }

        /// <summary>
        /// value is null, a list or sequence for multi-value fields, or a DateTime, decimal or
        /// string for single ones. Example: a multi-value card field given a List&lt;long?&gt; of
        /// [5, null, 7] is parsed as card ids [5, 7].
        /// </summary>
        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, object value, IshValueType ishValueType, string objectName = null) {
            string fieldElement = fieldDefinition.Element;

            IshValueType resultIshValueType = ishValueType;
            // Validation only runs for a non-null value, so a null value keeps the requested type
            // unchecked, even on a bound field.
            if (value != null) { resultIshValueType = ValidateValueType(fieldDefinition, ishValueType); }

            // Long text skips the multi-value and value-type handling; value must be a string or
            // null, or the cast throws.
            if (fieldDefinition.Type == FieldType.LongText) { return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, (string)value, null); }

            // True only when the validated type is element; it is passed to the card and LOV
            // parsers.
            bool isIshValueType_Element = resultIshValueType == IshValueType.element;
            // Multi value fields will have a list value
            if (fieldDefinition.IsMultiValue()) {
                try {
                    switch (fieldDefinition.Type) {
                        case FieldType.Card:
                        case FieldType.CardReference:
                            CardValues cardValues = null;
                            if (value != null) {
                                // Nullable ids are filtered first, so null entries are dropped
                                // silently rather than failing the parse.
                                if(value is IList<long?> longValues) {
                                    List<long> longvaluesList = longValues.Where(v=>v.HasValue).Select(v => v.Value).ToList();
                                    cardValues = CardValueParser.ParseCardValueLongList(StringParser.ParseLongList(fieldElement, longvaluesList, true));
                                } else {
                                    // Any other value must be a List<string> or an
                                    // IEnumerable<string>, see ConvertToList.
                                    UniqueStringList stringValues = StringParser.ParseStringList(fieldElement, ConvertToList<string>(value), true);
                                    cardValues = CardValueParser.ParseCardValueList(fieldElement, stringValues, fieldDefinition.PossibleMembers, isIshValueType_Element, true, true);
                                }
                            }
                            // With a null value, cardValues stays null and the factory receives
                            // null.
                            return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, cardValues, null);
                        case FieldType.Date:
                            // ConvertToList passes null through, so a null value reaches the
                            // factory as a null list.
                            return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, ConvertToList<DateTime>(value), null);
                        case FieldType.LOV:
                            LOVValues listLovValues = null;
                            if (value != null) {
                                UniqueStringList stringValues = StringParser.ParseStringList(fieldElement, ConvertToList<string>(value), true, true);
                                listLovValues = LOVValueParser.ParseLOVValueList(fieldElement, fieldDefinition.LovDefinition, stringValues, isIshValueType_Element, true).LovValues;
                            }
                            return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, listLovValues, null);
                        case FieldType.Number:
                            return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, ConvertToList<decimal>(value), null);
                        default:
                            return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, ConvertToList<string>(value), null);
                    }
                }
                catch (Exception e) {
                    // Any parser, cast or factory error becomes InvalidFieldValueException
                    // carrying the original exception.
                    throw new InvalidFieldValueException(e, fieldDefinition, ishLevel, value, objectName, null);
                }
            }


            try {
                switch (fieldDefinition.Type) {
                    // A boxed DateTime or decimal unboxes to the nullable type; a value of another
                    // type throws InvalidCastException, which the catch below wraps.
                    case FieldType.Date: return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, (DateTime?) value, null);
                    case FieldType.Number: return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, (decimal?) value, null);
                    // Card, LOV and string fields go through CreateSingleFieldValue, so value must
                    // be a string or null.
                    default: return CreateSingleFieldValue(fieldDefinition, (string)value, isIshValueType_Element);
                }
            }
            catch (Exception e) {
                throw new InvalidFieldValueException(e, fieldDefinition, ishLevel, value, objectName, null);
            }
        }

        /// <summary>
        /// Multi-value input arrives as one string, and each parser below splits it into items
        /// itself.
        /// </summary>
        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, string value, IshValueType ishValueType, string objectName = null) {
            string fieldElement = fieldDefinition.Element;

            // Validate the value type
            IshValueType resultIshValueType = ishValueType;
            // An empty string skips validation just as null does.
            if (!string.IsNullOrEmpty(value)) { resultIshValueType = ValidateValueType(fieldDefinition, ishValueType); }

            // Long text is kept untrimmed and an empty string is allowed.
            if (fieldDefinition.Type == FieldType.LongText) { return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, StringParser.ParseString(fieldElement, value, allowEmpty: true, trimValue: false), null); }

            try {
                bool isIshValueType_Element = resultIshValueType == IshValueType.element;

                // Multi value fields will have a list value
                if (fieldDefinition.IsMultiValue()) {
                    switch (fieldDefinition.Type) {
                        case FieldType.Card:
                        case FieldType.CardReference:
                            // With value type id the string is parsed as a list of numeric card
                            // ids; otherwise each item is matched against PossibleMembers, using
                            // the element flag.
                            CardValues values = resultIshValueType == IshValueType.id
                                ? CardValueParser.ParseCardValueLongList(fieldElement, value, true)
                                : CardValueParser.ParseCardValueList(fieldElement, value, fieldDefinition.PossibleMembers, isIshValueType_Element, true, true);
                            return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, values, null);
                        case FieldType.Date:
                            List<DateTime> listDateTimeValues = StringParser.ParseDateTimeList(fieldElement, value, true);
                            return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, listDateTimeValues, null);
                        case FieldType.LOV:
                            LOVValues lovValues = LOVValueParser.ParseLOVValueList(fieldElement, fieldDefinition.LovDefinition, value, isIshValueType_Element, true).LovValues;
                            return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, lovValues, null);
                        case FieldType.Number:
                            List<decimal> listDecimalValues = StringParser.ParseDecimalList(fieldDefinition.Element, value, true);
                            return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, listDecimalValues, null);
                        default:
                            List<string> listStringValues = StringParser.ParseStringList(fieldElement, value, true).ToList();
                            return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, listStringValues, null);
                    }
                }

                // Any field that is not multi-value, including card and LOV, is parsed as a single
                // item.
                return CreateSingleFieldValue(fieldDefinition, value, isIshValueType_Element);
            }
            catch (Exception e) {
                throw new InvalidFieldValueException(e, fieldDefinition, ishLevel, value, objectName, null);
            }
        }

        /// <summary>
        /// Returns the value type to use. Bound fields accept only element or id; label is
        /// rejected; none and value pass through; card and LOV keep any type. Any other field falls
        /// back to value with a warning. Example: a number field asked for element logs a warning
        /// and returns value.
        /// </summary>
        public IshValueType ValidateValueType(IFieldDefinition fieldDefinition, IshValueType ishValueType) {
            if (MetadataBindingHelper.IsFieldBound(fieldDefinition.Element)) {
                switch (ishValueType) {
                    case IshValueType.element:
                    case IshValueType.id: return ishValueType;
                    default: throw new InvalidValueTypeForFieldTypeException(ishValueType.ToString(), fieldDefinition.Element, "Field has configured metadata binding and it's value type can only be 'id' or 'element'", fieldDefinition.Id.ToString(), fieldDefinition.Element, fieldDefinition.Type.ToString());
                }
            }
            // Placed after the binding check, so a bound field asked for label gets the binding
            // message instead.
            if (ishValueType == IshValueType.label) { throw new InvalidValueTypeForFieldTypeException(ishValueType.ToString(), fieldDefinition.Element, "The value type 'label' is not supported", fieldDefinition.Id.ToString(), fieldDefinition.Element, fieldDefinition.Type.ToString()); }
            if (ishValueType == IshValueType.none || ishValueType == IshValueType.value) { return ishValueType; }
            switch (fieldDefinition.Type) {
                case FieldType.Card:
                case FieldType.CardReference:
                case FieldType.LOV: return ishValueType;
                default: {
                    // Not an error: the requested type is logged and replaced.
                    LogService.Warn($"Field '{fieldDefinition.Element}' only supports ishvaluetype 'value'. The ishvaluetype '{ishValueType.ToString()}' will be ignored.");
                    return IshValueType.value;
                }
            }
        }

        public IshField CreateIshField(string element, ISHLevel ishLevel, object value, IshValueType ishValueType, string objectName) {
            // The definition is looked up by element name in the resolved configuration.
            IFieldDefinition fieldDefinition = Configuration.GetFieldDefinition(element);
            return new IshField(CreateFieldValue(fieldDefinition, ishLevel, value, ishValueType, objectName), ishLevel, Configuration);
        }

        public IshRequiredCurrentField CreateIshRequiredCurrentField(string element, ISHLevel ishLevel, object value, IshValueType ishValueType, string objectName) {
            IFieldDefinition fieldDefinition = Configuration.GetFieldDefinition(element);
            // Same as CreateIshField, but the result is the required-current field type.
            return new IshRequiredCurrentField(CreateFieldValue(fieldDefinition, ishLevel, value, ishValueType, objectName), ishLevel, Configuration);
        }

        public IshRequestedFields GetRevisionRequestedMetadata() {
            IshRequestedFields ishRequestedFields = new IshRequestedFields();
            // A fixed pair of revision-level fields, in this order, with a new collection on each
            // call.
            ishRequestedFields.Add(new IshRequestedField("ED", ISHLevel.Revision));
            ishRequestedFields.Add(new IshRequestedField("FISHREVISIONS", ISHLevel.Revision));
            return ishRequestedFields;
        }

        private static List<TOutput> GetList<TOutput>(IEnumerator<TOutput> enumerator) {
            List<TOutput> output = new List<TOutput>();
            // Reads the enumerator from its current position to the end; it is not reset or
            // disposed.
            while (enumerator.MoveNext()) { output.Add(enumerator.Current); }
            return output;
        }

        private static string ToLongText(LongStringFieldValue value) {
            // A LongStringFieldValue whose text is null maps to null rather than to its ToString
            // result.
            return value.Value != null ? value.ToString() : null;
        }

        /// <summary>
        /// Card and LOV values stay null for a null or empty string, so the factory gets no value.
        /// Date, number and string text always goes to StringParser, which decides what empty input
        /// produces.
        /// </summary>
        private FieldValue CreateSingleFieldValue(IFieldDefinition fieldDefinition, string value, bool isElement) {
            string fieldElement = fieldDefinition.Element;
            switch (fieldDefinition.Type) {
                case FieldType.Card:
                case FieldType.CardReference:
                    CardValue cardValue = null;
                    if (!string.IsNullOrEmpty(value)) {
                        cardValue = CardValueParser.ParseCardValue(fieldElement, value, fieldDefinition.PossibleMembers, isElement, true);
                    }
                    return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, cardValue, null);
                case FieldType.Date:
                    return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, StringParser.ParseDateTime(fieldElement, value, true), null);
                case FieldType.LOV:
                    LOVValue lovValue = null;
                    if (!string.IsNullOrEmpty(value)) {
                        lovValue = LOVValueParser.ParseLOVValue(fieldElement, fieldDefinition.LovDefinition, value, isElement, true).LovValue;
                    }
                    return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, lovValue, null);
                case FieldType.Number:
                    return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, StringParser.ParseDecimal(fieldElement, value, true), null);
                default:
                    return new FieldValueFactory(Configuration).CreateFieldValue(fieldDefinition, StringParser.ParseString(fieldElement, value, allowEmpty: true, trimValue: false), null);
            }
        }

        private static List<T> ConvertToList<T>(object value) {
            // null gives null. A List<T> is returned as the same instance, and any other
            // IEnumerable<T>, for example a string[], is copied. Anything else throws
            // InvalidCastException; a plain string given as List<string> fails because it is a
            // sequence of char.
            return value != null ? value as List<T> ?? ((IEnumerable<T>)value).ToList() : null;
        }
    }
}
