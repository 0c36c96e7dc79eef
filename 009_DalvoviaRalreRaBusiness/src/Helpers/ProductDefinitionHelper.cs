/*
 * Turns an output format's metadata into a condition dictionary that maps condition names to lists
 * of string values, and also adds entries for an object level and a boolean flag. The internal
 * overload writes an OutputFormat and its requested fields to XML, loads that into a
 * MetadataProvider and passes it to the public overload. The public overload adds the format's
 * name entry and then one entry per other field, with values converted by field type. Every method
 * writes into the caller's dictionary, and the name, level and boolean entries use Dictionary.Add,
 * which throws ArgumentException if that key already exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Business.MetadataBindingObjects;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Helpers
{
    public class ProductDefinitionHelper
    {
        /// <summary>
        /// Pattern for date field values: four-digit year, two-digit month and two-digit day with
        /// no separators, rendered by IshConverter with DateTimeKind.Local.
        /// </summary>
        private const string ConditionDateFormat = "yyyyMMdd";
        private const string ConditionNumberSeparator = ".";
        /// <summary>
        /// Key for the format's own name entry and prefix of every per-field key; for example, a
        /// field element X becomes the key "ISHOutputFormat.X".
        /// </summary>
        private const string OutputFormatPrefix = "ISHOutputFormat";

        internal static void AddOutputFormatConditions(Dictionary<string, List<string>> conditions, Components.OutputFormat outputFormat)
        {
            if (outputFormat == null) throw new RequiredParameterNotFoundException("outputFormat");

            var ishOutputFormat = new IshObjectOutputFormat(outputFormat);
            var fields = ishOutputFormat.IshFields;

            var requestedFields = new IshRequestedFields();

            foreach (var field in fields)
            {
                // Every field is requested in its default value form, and some fields get a second
                // request below.
                requestedFields.Add(new IshRequestedField(field.Element, field.IshLevel));

                // If the type is a table, an illustration or a link, also request the field with IshValueType ELMPATH
                if (field.FieldDefinition.Type == Dalvovia.RalreRa.Configuration.FieldType.Table || field.FieldDefinition.Type == Dalvovia.RalreRa.Configuration.FieldType.Illustration ||
                     field.FieldDefinition.Type == Dalvovia.RalreRa.Configuration.FieldType.Link)
                {
                    requestedFields.Add(new IshRequestedField(field.Element, field.IshLevel, Dalvovia.RalreRa.Configuration.IshValueType.ELMPATH));
                }
                else if (BorderControl.Helpers.MetadataBindingHelper.IsFieldBound(field.FieldDefinition.Element))
                {
                    requestedFields.Add(new IshRequestedField(field.Element, field.IshLevel, Dalvovia.RalreRa.Configuration.IshValueType.ELMPATH));
                }
            }

            // The resolver is loaded with the same fields and requests and then passed to
            // ToString, which renders the XML that the provider is built from.
            var xmlResolver = new FieldValueResolver();
            xmlResolver.LoadFields(fields, requestedFields);

            var xmlDocument = new System.Xml.XmlDocument();
            // The reader is disposed once the document has loaded, and the XmlDocument keeps the
            // parsed content.
            using (var reader = Dalvovia.Utilities.Common.Helpers.IshXmlHelper.CreateXmlReader(ishOutputFormat.ToString(requestedFields, xmlResolver)))
            {
                xmlDocument.Load(reader);
            }

            var provider = MetadataProvider.Create(xmlDocument);

            // Hands off to the public overload, so both entry points produce the same condition
            // keys.
            AddOutputFormatConditions(conditions, provider);
        }

        public static void AddOutputFormatConditions(Dictionary<string, List<string>> conditions, MetadataProvider metadataProvider)
        {
            if (metadataProvider == null) throw new RequiredParameterNotFoundException("provider");

            // The same FISHOUTPUTFORMATNAME field is read twice, first as its value and then in
            // its element form, and both go into one list under the prefix key.
            var outputFormatName = metadataProvider.GetStringFieldValue("FISHOUTPUTFORMATNAME", IshLevel.None);
            var outputFormatType = metadataProvider.GetStringFieldValue("FISHOUTPUTFORMATNAME", IshLevel.None, IshValueType.element);

            // Add throws if the prefix key is already present, so this overload can run only once
            // per dictionary.
            conditions.Add(OutputFormatPrefix, new List<string> { ToConditionValue(outputFormatName), ToConditionValue(outputFormatType) });
            foreach (var field in metadataProvider.GetList())
            {
                // Fields whose element is exactly NAME produce no entry.
                if (field.Element == "NAME")
                    continue;
                var element = $"{OutputFormatPrefix}.{field.Element}";
                var values = new List<string>();

                // Each cast assumes that Value holds the type matching FieldType and throws
                // InvalidCastException otherwise. Field types not listed leave values empty, so
                // they add nothing.
                switch (field.FieldType)
                {
                    case FieldType.MultiString:
                        var lovValues = (List<string>)field.Value;
                        values.AddRange(lovValues.Select(x => ToConditionValue(x)));
                        break;
                    case FieldType.String:
                        var stringValue = field.ToString();
                        // An empty or null single string adds no value, unlike items inside a
                        // MultiString list, which are all converted.
                        if (!string.IsNullOrEmpty(stringValue))
                        {
                            values.Add(ToConditionValue(stringValue));
                        }
                        break;
                    case FieldType.MultiDateTime:
                        var dateTimes = (List<DateTime>)field.Value;
                        values.AddRange(dateTimes.Select(x => IshConverter.ToString(x, ConditionDateFormat, DateTimeKind.Local)));
                        break;
                    case FieldType.DateTime:
                        var dateTime = (DateTime?)field.Value;
                        if (dateTime.HasValue)
                            values.Add(IshConverter.ToString(dateTime.Value, ConditionDateFormat, DateTimeKind.Local));
                        break;
                    case FieldType.MultiNumber:
                        var numbers = (List<decimal>)field.Value;
                        // Numbers are formatted by IshConverter with "." passed as the separator
                        // argument.
                        values.AddRange(numbers.Select(x => IshConverter.ToString(x, ConditionNumberSeparator)));
                        break;
                    case FieldType.Number:
                        var number = (decimal?)field.Value;
                        // A null single date or number is skipped rather than added as an empty
                        // value.
                        if (number.HasValue)
                            values.Add(IshConverter.ToString(number.Value, ConditionNumberSeparator));
                        break;
                }
                // A key is created only when there is at least one value. If a key already exists,
                // the new values are appended to its list and duplicates are kept.
                if (values.Count > 0)
                {
                    if (conditions.TryGetValue(element, out var conditionalValues))
                    {
                        conditionalValues.AddRange(values);
                    }
                    else
                    {
                        conditions.Add(element, values);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the level to a fixed token under the key ISHLevel; for example, IshLevel.Language
        /// adds ["lng"]. Any other level throws, and a second call on the same dictionary throws
        /// from Add.
        /// </summary>
        public static void AddISHLevelCondition(Dictionary<string, List<string>> conditions, IshLevel level)
        {
            var value = new List<string>();
            switch (level)
            {
                case IshLevel.Logical:
                    value.Add("logical");
                    break;
                case IshLevel.Version:
                    value.Add("version");
                    break;
                case IshLevel.Language:
                    value.Add("lng");
                    break;
                case IshLevel.None:
                    value.Add("none");
                    break;
                default:
                    throw new RalreRaInvalidOperationException($"Level '{level}' is not supported.");
            }

            conditions.Add("ISHLevel", value);
        }

        public static void AddBooleanCondition(Dictionary<string, List<string>> conditions, string conditionName, bool value)
        {
            // Both branches add a two-item list holding the parsed BOOLEAN entry's Value followed
            // by its Element, for TRUE or FALSE respectively.
            if (value)
            {
                var ishBoolean = BorderControl.Helpers.LOVValueParser.ParseLOVValue("", "BOOLEAN", "TRUE", true, false);
                conditions.Add(conditionName, new List<string>() { ishBoolean.Value, ishBoolean.Element });
            }
            else
            {
                var ishBoolean = BorderControl.Helpers.LOVValueParser.ParseLOVValue("", "BOOLEAN", "FALSE", true, false);
                conditions.Add(conditionName, new List<string>() { ishBoolean.Value, ishBoolean.Element });
            }
        }

        /// <summary>
        /// Single conversion point used by the name entry and by String and MultiString fields, so
        /// they all get ConditionFilter's format.
        /// </summary>
        private static string ToConditionValue(string value)
        {
            return ConditionFilter.ToConditionValue(value);
        }
    }
}
