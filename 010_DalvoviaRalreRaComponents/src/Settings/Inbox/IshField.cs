/*
 * Turns one field condition from inbox XML into a level, a field definition, a comparison
 * operator, one or more values and a value type, resolving text attributes into enumerations. The
 * operator must be parsed before the values, because it decides how they are split. It must also
 * come before the value type, whose check depends on both the operator and the field's type.
 */
using System;
using System.Globalization;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Components.Settings.Inbox
{
    /// <summary>Base class for IshField XML definitions</summary>
    public class IshField
    {
        // inits
        private static readonly ILogService LogService = Utilities.Logging.LogService.Create();
        // properties
        public ISHLevel IshLevel { get; }
        /// <summary>
        /// May be reset to id after parsing when the field's type does not support the requested
        /// value type.
        /// </summary>
        public IshValueType IshValueType { get; private set; }
        public IFieldDefinition FieldDefinition { get; }
        /// <summary>
        /// List with values, contains one item for operators such as '=' and '&lt;', '&gt;', '&lt;=' or '&gt;=' and more values for operator 'in'
        /// </summary>
        public UniqueStringList Values { get; private set; }
        /// <summary>
        /// Defaults to Equal when the attribute is empty.
        /// </summary>
        public FilterFieldValueOperator IshOperator { get; private set; }
        
        // constructors
        public IshField(string element, string level, string ishOperator, string value, string ishValueType, IProjectConfiguration projectConfiguration) {
            IshLevel = global::Dalvovia.RalreRa.Configuration.Enumerations.ConvertToISHLevel(level);
            FieldDefinition = projectConfiguration.GetFieldDefinition(element);
            // First initialize ishOperator, afterwards values
            InitializeIshOperator(ishOperator);
            InitializeValues(value);
            // Runs last because ValidateValueType reads both IshOperator and FieldDefinition.
            InitializeIshValueType(ishValueType);
        }

        private void InitializeIshValueType(string ishValueType) {
            // An empty or missing attribute means id, which every field type accepts.
            if(string.IsNullOrEmpty(ishValueType)) {
                IshValueType = IshValueType.id;
            } else {
                try {
                    IshValueType = global::Dalvovia.RalreRa.Configuration.Enumerations.ToIshValueType(ishValueType);
                } catch {
                    throw new InvalidParameterException("ishValueType", ishValueType, $"Unknown 'ishValueType' attribute with value '{ishValueType}'.");
                }
            }
            // Now make sure to always get the value as ID
            ValidateValueType();
        }

        /// <summary>XSD validated the possible ishValueType value, but not if the field supports it, do so now!!</summary>
        private void ValidateValueType() {
            // The id and element types pass for every field type without further checks.
            if (IshValueType == IshValueType.id || IshValueType == IshValueType.element)
                return;
            switch (FieldDefinition.Type) {
                case (FieldType.CardTypes):
                case (FieldType.StatusTypes):
                case (FieldType.UserTypes):
                    // Card, status and user type fields accept other value types, except that name
                    // combined with contains or notcontains throws.
                    if ((IshOperator == FilterFieldValueOperator.contains || IshOperator == FilterFieldValueOperator.notcontains ) && 
                        IshValueType == IshValueType.name) {
                        throw new InvalidOperatorForFieldTypeException(IshOperator.ToString(), FieldDefinition.Element, $"Combining operator '{IshOperator.ToString().ToLower(CultureInfo.InvariantCulture)}' with value type 'id' is not allowed", IshConverter.ToString(FieldDefinition.Id), FieldDefinition.Element, FieldDefinition.Type.ToString());
                    }
                    break;
                default:
                    // Any other field type only works with ids, so an unsupported value type is
                    // logged and downgraded to id instead of being rejected.
                    LogService.Warn($"Field {FieldDefinition.Element} only supports ishvaluetype '{IshValueType.id}'. The ishvaluetype '{IshValueType}' will be ignored.");
                    IshValueType = IshValueType.id;
                    break;
            }
        }

        private void InitializeIshOperator(string ishOperator) {
            if(string.IsNullOrEmpty(ishOperator)) {
                IshOperator = FilterFieldValueOperator.Equal;
            } else {
                try {
                    IshOperator = global::Dalvovia.RalreRa.Core.Enumerations.ToFilterFieldValueOperator(ishOperator);
                } catch {
                    throw new InvalidParameterException("ishoperator", ishOperator, $"Unknown 'ishoperator' attribute with value '{ishOperator}'.");
                }
            }
        }

        private void InitializeValues(string value) {
            // A missing or empty value is rejected whatever the operator.
            if(string.IsNullOrEmpty(value)) {
                throw new RequiredParameterNotFoundException("value", "");
            } else {
                // By default the whole text is one value, even when it contains commas.
                Values = new UniqueStringList(value);
                // Only the list operators NotIn, In and addtolist split on a comma followed by a
                // space: 'a, b, c' gives a, b and c, while 'a,b' stays the single value a,b.
                if (IshOperator == FilterFieldValueOperator.NotIn || IshOperator == FilterFieldValueOperator.In || IshOperator == FilterFieldValueOperator.addtolist) {
                    Values = new UniqueStringList();
                    foreach(string val in value.Split(new[] { @", " }, StringSplitOptions.None))
                        Values.Add(val);
                }
            }
        }
    }
}
