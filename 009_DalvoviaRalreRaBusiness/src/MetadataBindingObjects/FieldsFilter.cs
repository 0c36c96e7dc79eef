using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Business.Plugins;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Business.MetadataBindingObjects {
    /// <summary>
    /// BusinessRules implementation of the <see cref="IFieldsFilter"/> interface.
    /// </summary>
    public class FieldsFilter : IFieldsFilter {
        /// <summary>
        /// Every lookup goes through this one field set, so a filter only ever sees the fields it
        /// was built with.
        /// </summary>
        private readonly IshFields _ishFields;
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldsFilter"/> with the specified IshFields instance.
        /// </summary>
        public FieldsFilter(IshFields ishFields) {
            _ishFields = ishFields;
        }

        /// <summary>
        /// Retrieves the value of the specified numeric field from the specified level.
        /// </summary>
        /// <param name="name">The name of the requested field. In XPath notation, the prefix is omitted, e.g. ./@projectname.</param>
        /// <param name="level">The level at which the requested field's value should be resolved.</param>
        public decimal? GetNumberFieldValue(string name, IshLevel level) {
            // The "as" cast turns a missing type match into null, so any field that is not a
            // NumberFieldValue, including a multi-number one, ends in the exception below.
            var field = this.GetFieldValueByLevel(name, level) as NumberFieldValue;
            if (field == null)
                throw new RalreRaInvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                                                                           "Field '{0}' is not a numeric field.", name));
            // A numeric field that exists but holds no value comes back as null rather than
            // throwing.
            return field.Value;
        }

        /// <summary>
        /// Retrieves the value of the specified date-time field from the specified level.
        /// </summary>
        /// <param name="name">The name of the requested field. In XPath notation, the prefix is omitted, e.g. ./@projectname.</param>
        /// <param name="level">The level at which the requested field's value should be resolved.</param>
        public DateTime? GetDateTimeFieldValue(string name, IshLevel level) {
            // Only DateFieldValue passes; a MultiDateFieldValue is rejected here and must be read
            // with GetMultiDateTimeFieldValue.
            var field = this.GetFieldValueByLevel(name, level) as DateFieldValue;
            if (field == null)
                throw new RalreRaInvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                                                                           "Field '{0}' is not a date time field.", name));
            return field.Value;
        }

        /// <summary>
        /// Retrieves the value of the specified string field from the specified level.
        /// </summary>
        /// <param name="name">The name of the requested field. In XPath notation, the prefix is omitted, e.g. ./@projectname.</param>
        /// <param name="level">The level at which the requested field's value should be resolved.</param>
        public string GetStringFieldValue(string name, IshLevel level) {
            // Defaults to value, so callers that give no value type get the stored form of the
            // value.
            return GetStringFieldValue(name, level, IshValueType.value);
        }

        /// <summary>
        /// Retrieves the value of the specified string field from the specified level.
        /// </summary>
        /// <param name="name">The name of the requested field. In XPath notation, the prefix is omitted, e.g. ./@projectname.</param>
        /// <param name="level">The level at which the requested field's value should be resolved.</param>
        /// <param name="valueType">The type of content that is being requested.</param>
        public string GetStringFieldValue(string name, IshLevel level, IshValueType valueType) {
            var field = this.GetFieldValueByLevel(name, level);
            // Four stored types count as a string field here; this list must stay in step with the
            // String branch of GetFieldType, or the two methods will disagree about the same
            // field.
            if (!(field is StringFieldValue || field is LongStringFieldValue || field is LOVFieldValue || field is CardFieldValue))
                throw new RalreRaInvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                                                                           "Field '{0}' is not a string field.", name));
            // The requested value type is mapped to the core type before formatting, so the same
            // field can return different text for different value types.
            return field.ToString(PluginTypesConverter.ConvertIshValueType(valueType), false);
        }

        /// <summary>
        /// Retrieves the value of the specified multi-numeric field from the specified level.
        /// </summary>
        /// <param name="name">The name of the requested field. In XPath notation, the prefix is omitted, e.g. ./@projectname.</param>
        /// <param name="level">The level at which the requested field's value should be resolved.</param>
        public List<decimal> GetMultiNumberFieldValue(string name, IshLevel level) {
            var field = this.GetFieldValueByLevel(name, level) as MultiNumberFieldValue;
            if (field == null)
                throw new RalreRaInvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                                                                           "Field '{0}' is not a multi-numeric field.", name));
            // ToList gives the caller its own list, so changes to the result do not alter the
            // field's value collection.
            return field.Value.ToList();
        }

        /// <summary>
        /// Retrieves the value of the specified multi-datetime field from the specified level.
        /// </summary>
        /// <param name="name">The name of the requested field. In XPath notation, the prefix is omitted, e.g. ./@projectname.</param>
        /// <param name="level">The level at which the requested field's value should be resolved.</param>
        public List<DateTime> GetMultiDateTimeFieldValue(string name, IshLevel level) {
            var field = this.GetFieldValueByLevel(name, level) as MultiDateFieldValue;
            if (field == null)
                throw new RalreRaInvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                                                                           "Field '{0}' is not a multi date time field.", name));
            return field.Value.ToList();
        }

        /// <summary>
        /// Retrieves the value of the specified multi-string field from the specified level.
        /// </summary>
        /// <param name="name">The name of the requested field. In XPath notation, the prefix is omitted, e.g. ./@projectname.</param>
        /// <param name="level">The level at which the requested field's value should be resolved.</param>
        public List<string> GetMultiStringFieldValue(string name, IshLevel level) {
            // Same default as the single-string overload: value is used when no value type is
            // given.
            return GetMultiStringFieldValue(name, level, IshValueType.value);
        }

        /// <summary>
        /// Retrieves the value of the specified multi-string field from the specified level.
        /// </summary>
        /// <param name="name">The name of the requested field. In XPath notation, the prefix is omitted, e.g. ./@projectname.</param>
        /// <param name="level">The level at which the requested field's value should be resolved.</param>
        /// <param name="valueType">The type of content that is being requested.</param>
        public List<string> GetMultiStringFieldValue(string name, IshLevel level, IshValueType valueType) {
            var field = this.GetFieldValueByLevel(name, level);
            // Must match the MultiString branch of GetFieldType; a single-value string field is
            // rejected here.
            if (!(field is MultiStringFieldValue || field is MultiLOVFieldValue || field is MultiCardFieldValue))
                throw new RalreRaInvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                                                                           "Field '{0}' is not a multi-string field.", name));
            // Returns a fresh list for each call, built from the formatted values in the requested
            // value type.
            return field.ToStringList(PluginTypesConverter.ConvertIshValueType(valueType), false, false).ToList();
        }

        /// <summary>
        /// Determines whether the specified field is defined on the specified level.
        /// </summary>
        /// <param name="name">The name of the requested field. In XPath notation, the prefix is omitted, e.g. ./@projectname.</param>
        /// <param name="level">The level at which the requested field's value should be resolved</param>
        public bool IsFieldAvailable(string name, IshLevel level) {
            // Unlike the getters, this never throws for a missing field; it only reports whether
            // the name exists at that level.
            var lvl = PluginTypesConverter.ConvertIshLevel(level);
            IshField field;
            return _ishFields.TryGetValue(name, lvl, out field);
        }

        /// <summary>
        /// Retrieves the type of the specified field.
        /// </summary>
        /// <param name="name">The name of the requested field. In XPath notation, the prefix is omitted, e.g. ./@projectname.</param>
        /// <param name="level">The level at which the requested field's value should be resolved.</param>
        public FieldType GetFieldType(string name, IshLevel level) {
            // This throws first if the field is absent, so check IsFieldAvailable beforehand when
            // absence is expected.
            var fieldValue = GetFieldValueByLevel(name, level);
            if (fieldValue is NumberFieldValue)
                return FieldType.Number;
            if (fieldValue is DateFieldValue)
                return FieldType.DateTime;
            if (fieldValue is StringFieldValue || fieldValue is LongStringFieldValue || fieldValue is LOVFieldValue || fieldValue is CardFieldValue)
                return FieldType.String;
            if (fieldValue is MultiNumberFieldValue)
                return FieldType.MultiNumber;
            if (fieldValue is MultiDateFieldValue)
                return FieldType.MultiDateTime;
            if (fieldValue is MultiStringFieldValue || fieldValue is MultiLOVFieldValue || fieldValue is MultiCardFieldValue)
                return FieldType.MultiString;
            // Any stored type not listed above, for example a new field value class, ends here
            // instead of getting a default type.
            throw new RalreRaInvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                                                                       "Requested field '{0}' on level '{1}' has unsupported data type", name, level));
        }

        #region private methods

        /// <summary>
        /// Shared lookup for all getters: a name that is absent at the converted level always
        /// throws, and never returns null.
        /// </summary>
        private FieldValue GetFieldValueByLevel(string name, IshLevel level) {
            var lvl = PluginTypesConverter.ConvertIshLevel(level);
            IshField field;
            if (!_ishFields.TryGetValue(name, lvl, out field))
                throw new RalreRaInvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                                                                           "Requested field '{0}' cannot be found on level '{1}'", name, level));
            return field.FieldValue;
        }

        #endregion
    }
}
