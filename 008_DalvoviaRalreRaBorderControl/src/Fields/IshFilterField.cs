using System.Globalization;
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.BorderControl.Fields
{
    /// <summary>
    /// Properties of a field to be used in a filter.
    /// </summary>
    public class IshFilterField : BaseIshFilterField, IIshField, IIshField<ISHLevel>, ICloneable<IshFilterField>
    {
        #region IIshField members

        /// <summary>
        /// The level the field is defined at.
        /// </summary>
        public ISHLevel IshLevel { get; private set; }

        /// <summary>
        /// The type of the value of the field.
        /// </summary>
        public IshValueType IshValueType { get; private set; }

        /// <summary>
        /// The field's definition found the metadata configuration.
        /// </summary>
        public IFieldDefinition FieldDefinition { get; private set; }

        #endregion

        #region constructor

        #region public
        /// <summary>
        /// Schema which is required indicating that the filter is applied when all element values are allowed.
        /// </summary>
        /// <param name="element">Element name.</param>
        /// <param name="ishLevel">Level the element is defined at.</param>
        /// <param name="filterFieldValueOperator">Operator used to filter on the value of the field.</param>
        /// <param name="filterValues">Value(s) to use in the filter.</param>
        /// <param name="ishValueType">Type of the value.</param>
        /// <param name="configuration">The project configuration</param>
        public IshFilterField(string element, ISHLevel ishLevel, FilterFieldValueOperator filterFieldValueOperator, UniqueStringList filterValues, IshValueType ishValueType, IProjectConfiguration configuration = null)
                        : base (element, filterFieldValueOperator, filterValues, configuration)
        {
            // Level and definition are set before ValidateValueType, which reads FieldDefinition
            // and may change IshValueType.
            this.IshLevel = ishLevel;
            this.FieldDefinition = this.Configuration.GetFieldDefinition(element);
            this.IshValueType = ishValueType;

            // Throws for value type 'label', or for a bound field whose value type is not 'id' or
            // 'element'. For non-combo fields it downgrades 'id' and 'element' to 'value'.
            ValidateValueType();
        }
        /// <summary>
        /// Schema which is required indicating that the filter is applied when all element values are allowed.
        /// </summary>
        /// <param name="element">Element name.</param>
        /// <param name="ishLevel">Level the element is defined at.</param>
        /// <param name="filterFieldValueOperator">Operator used to filter on the value of the field.</param>
        /// <param name="filterValues">Value(s) to use in the filter.</param>
        /// <param name="ishValueType">Type of the value.</param>
        /// <param name="configuration">The project configuration</param>
        public IshFilterField(string element, ISHLevel ishLevel, FilterFieldValueOperator? filterFieldValueOperator, UniqueStringList filterValues, IshValueType ishValueType, IProjectConfiguration configuration = null)
            : base(element, filterFieldValueOperator.GetValueOrDefault(FilterFieldValueOperator.In), filterValues, configuration)
        {
            // The base call received 'In' when no operator was given, so IshOperator holds a
            // placeholder until InitializeFilterFieldValueOperator runs below.
            this.IshLevel = ishLevel;
            this.FieldDefinition = this.Configuration.GetFieldDefinition(element);
            this.IshValueType = ishValueType;

            // With no operator supplied, it is chosen from the filter values; zero values throws
            // there.
            if (!filterFieldValueOperator.HasValue)
            {
                InitializeFilterFieldValueOperator();
            }

            // Validation runs after the operator is final, because the combo check rejects
            // StartWith and NotStarWith together with 'id'.
            ValidateValueType();
        }
        #endregion
        #region Constructor based on strings
        /// <summary>
        /// Constructor based on string properties.
        /// </summary>
        /// <param name="element">Element name</param>
        /// <param name="level">Level the element is defined at.</param>
        /// <param name="ishOperator">Operator to search data.</param>
        /// <param name="value">Value to search.</param>
        /// <param name="ishValueType">Type of value to search.</param>
        /// <param name="configuration">The project configuration</param>
        public IshFilterField(string element, string level, string ishOperator, string value, string ishValueType, IProjectConfiguration configuration = null)
        : base(element, configuration)
        {
            // The base constructor gets only the element and configuration; level, operator,
            // values and value type are all parsed from strings here.
            Initialize(element, level, ishOperator, value, ishValueType);
        }

        #endregion

        #region
        /// <summary>
        /// XPathNavigator based constructor using an <ishfield> element for that process it was created.
        /// Inherits from class BaseIshFilterField
        /// </summary>
        /// <param name="ishFilterField">XPathNavigator containing the ishfield element</param>
        public IshFilterField(XPathNavigator ishFilterField) : base(ishFilterField)
        {
            // GetAttribute returns an empty string for a missing attribute, so Initialize falls
            // back to ISHLevel.None, a derived operator and IshValueType.None.
            string level        = ishFilterField.GetAttribute("level", "");
            string ishOperator  = ishFilterField.GetAttribute("ishoperator", "");
            // The element's text content is the raw filter value, and for list operators it is
            // split in Initialize.
            string value        = ishFilterField.Value;
            string ishValueType = ishFilterField.GetAttribute("ishvaluetype", "");

            Initialize(this.Element, level, ishOperator, value, ishValueType);
        }
        #endregion
        #endregion

        #region private

        /// <summary>
        /// Initializer method.
        /// </summary>
        /// <param name="element">Element name</param>
        /// <param name="level">Level the element is defined at.</param>
        /// <param name="ishOperator">Operator to search data.</param>
        /// <param name="value">Value to search.</param>
        /// <param name="ishValueType">Type of value to search.</param>
        private void Initialize(string element, string level, string ishOperator, string value, string ishValueType)
        {
            // An empty level becomes ISHLevel.None instead of being parsed.
            this.IshLevel = string.IsNullOrEmpty(level) ? ISHLevel.None : RalreRa.Configuration.Enumerations.ConvertToISHLevel(level);
            this.FieldDefinition = this.Configuration.GetFieldDefinition(element);

            // Without an operator, values are parsed first, because the operator is then chosen
            // from how many values there are.
            if (string.IsNullOrEmpty(ishOperator))
            {
                this.InitializeFilterValues(value, true, false);
                InitializeFilterFieldValueOperator();
            }
            else if (string.IsNullOrEmpty(value))
            {
                // With an operator but no value, the operator is parsed before the values; an
                // empty value yields an empty value list.
                InitializeFilterFieldValueOperator(ishOperator, true, true);
                InitializeFilterValues(value, true, false);
            }
            else
            {
                InitializeFilterFieldValueOperator(ishOperator, true, true);

                // Single-value operators keep the whole string as one value, separators included.
                // Between, In and NotIn split it into a list of values.
                switch (this.IshOperator)
                {
                    case FilterFieldValueOperator.Equal:
                    case FilterFieldValueOperator.NotEqual:
                    case FilterFieldValueOperator.LessThan:
                    case FilterFieldValueOperator.LessThanOrEqual:
                    case FilterFieldValueOperator.GreaterThan:
                    case FilterFieldValueOperator.GreaterThanOrEqual:
                    case FilterFieldValueOperator.StartWith:
                    case FilterFieldValueOperator.NotStartWith:
                        this.FilterValues = new UniqueStringList(value);
                        break;

                    case FilterFieldValueOperator.Between:
                    case FilterFieldValueOperator.NotIn:
                    case FilterFieldValueOperator.In:
                        this.FilterValues = StringParser.ParseStringList("value", value, true, false);
                        break;

                    // Unrecognised operators keep the value as a single entry, the same as the
                    // comparison operators.
                    default:
                        this.FilterValues = new UniqueStringList(value);
                        break;
                }
            }

            // The value type is set last, just before validation.
            this.IshValueType = string.IsNullOrEmpty(ishValueType) ? IshValueType.none : RalreRa.Configuration.Enumerations.ToIshValueType(ishValueType);

            ValidateValueType();
        }

        /// <summary>
        /// Method validating the ishoperator, specified in the constructor, with the fieldtype. In case the 
        /// operator is not possible for the field the constructor is exited by throwing an exception. 
        /// </summary>
        private void ValidateValueType()
        {
            // Bound fields accept only 'id' or 'element' and skip the label and field-type checks
            // below.
            if (MetadataBindingHelper.IsFieldBound(this.FieldDefinition.Element))
            {
                if (this.IshValueType != IshValueType.id && this.IshValueType != IshValueType.element)
                {
                    throw new InvalidValueTypeForFieldTypeException(this.IshValueType.ToString(), this.FieldDefinition.Element, "Field has configured metadata binding and it's value type can only be 'id' or 'element'", IshConverter.ToString(this.FieldDefinition.Id), this.FieldDefinition.Element, this.FieldDefinition.Type.ToString());
                }
                return;
            }

            switch (this.IshValueType)
            {
                case IshValueType.label:
                    // 'label' is rejected for filtering, although IshRequestedField accepts it.
                    throw new InvalidValueTypeForFieldTypeException(this.IshValueType.ToString(), this.FieldDefinition.Element, "The value type 'label' is not supported", IshConverter.ToString(this.FieldDefinition.Id), this.FieldDefinition.Element, this.FieldDefinition.Type.ToString());

                case IshValueType.id:
                case IshValueType.element:
                    //those 2 are only valid for specific field types
                    if (MetadataBindingHelper.IsFieldBound(this.FieldDefinition.Element))
                    {
                        return;
                    }

                    switch (this.FieldDefinition.Type)
                    {
                        case FieldType.LOV:
                        case FieldType.CardReference:
                        case FieldType.Card:
                            {
                                // On combo fields, prefix operators are allowed with 'element' but
                                // not with 'id'.
                                if ((this.IshOperator == FilterFieldValueOperator.StartWith || this.IshOperator == FilterFieldValueOperator.NotStartWith) && this.IshValueType == IshValueType.id)
                                {
                                    throw new InvalidOperatorForFieldTypeException(this.IshOperator.ToString(), this.FieldDefinition.Element, "Combining operator '" + this.IshOperator.ToString().ToLower(CultureInfo.InvariantCulture) + "' with value type 'id' is not allowed", IshConverter.ToString(this.FieldDefinition.Id), this.FieldDefinition.Element, this.FieldDefinition.Type.ToString());
                                }

                                break;
                            }
                        default:
                            // Non-combo fields log a warning and fall back to 'value' instead of
                            // throwing.
                            LogService.Warn("Field '" + Element + "' only supports ishvaluetype 'value'. The ishvaluetype '" + IshValueType.ToString() + "' will be ignored.");
                            this.IshValueType = IshValueType.value;
                            break;
                    }

                    break;
                // None and Value need no field-type check.
                case IshValueType.none:
                case IshValueType.value:
                    break;
                default:
                    throw new NotImplementedException(string.Format("Unknown IshValueType value: '{0}'", this.IshValueType));
            }
        }

        /// <summary>
        /// Used to initialize the FilterFieldValueOperator after the FilteValues are known.
        /// This is for the use of the constructor without FilterFieldValueOperator.
        /// </summary>
        private void InitializeFilterFieldValueOperator()
        {
            //no operator is given, determine from the FilterValues
            if (this.FilterValues.Count == 0)
                throw new InvalidNumberOfFilterValuesForOperatorException(this.FieldDefinition.Name, FilterFieldValueOperator.Equal.ToString().ToLower(CultureInfo.InvariantCulture), Authorization.Current.MultiValueSeparator, IshConverter.ToString(this.FilterValues.Count), "1", "", IshConverter.ToString(this.FieldDefinition.Id), this.FieldDefinition.Element, this.FieldDefinition.Type.ToString());

            //call overloaded method to specify the correct FilterFieldValueOperator.
            SpecifyFilterFieldValueOperator();
        }
        #endregion

        #region ICloneable Member

        /// <summary>
        /// Clone implementation for <see cref="IshFilterField"/>.
        /// </summary>
        /// <param name="source">An instance to clone.</param>
        /// <param name="level">The <see cref="ISHLevel"/> of the new instance.</param>
        /// <returns>A cloned instance.</returns>
        public IshFilterField Clone(IshFilterField source, ISHLevel level)
        {
            // The clone keeps the operator and values but uses the default configuration, not the
            // configuration of the source. It also re-runs validation.
            return new IshFilterField(source.Element, level, source.IshOperator, source.FilterValues, source.IshValueType);
        }
        #endregion

        /// <summary>
        /// The logger is static and shared by all instances.
        /// </summary>
        private static readonly ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create(null);
    }
}
