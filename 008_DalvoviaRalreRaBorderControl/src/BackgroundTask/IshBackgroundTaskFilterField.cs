/*
 * Turns one filter condition on a background task column into a level, a column definition, an
 * operator and a list of filter values, either from direct arguments or from an ishfield XML
 * element. The XML path rejects the ciLike operator and resolves the level and column. It then
 * sets the operator from the ishoperator attribute, or, when that attribute is absent, through the
 * base class once a value is present. Finally it rebuilds the values to suit the operator. For
 * equality and set operators, values of the STATUS, EVENTTYPE and USERID columns pass through
 * list-of-values or user lookups.
 */
using System;
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl.BackgroundTask
{
    /// <summary>
    /// Represents a meta data filter field of an background task
    /// </summary>
    public class IshBackgroundTaskFilterField : BaseIshFilterField, IIshField<ISHBackgroundTaskLevel>
    {
        /// <summary>
        /// Specifies to which level this field applies.
        /// </summary>
        /// <value>Ish Background Task Level</value>
        public ISHBackgroundTaskLevel IshLevel { get; }

        /// <summary>
        /// This is looked up from the level's table and the element name, and its name and type
        /// feed the error raised when no filter value is given.
        /// </summary>
        public ColumnDefinition ColumnDefinition { get; }

        /// <summary>
        /// Initializes a new IshBackgroundTaskFilterField instance based on name, value and operator.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="level"></param>
        /// <param name="ishOperator"></param>
        /// <param name="filterValues"></param>
        public IshBackgroundTaskFilterField(string element, ISHBackgroundTaskLevel level, FilterFieldValueOperator ishOperator, UniqueStringList filterValues) : base(element, ishOperator, filterValues)
        {
            // Both constructors refuse ciLike before anything else is set.
            if (ishOperator == FilterFieldValueOperator.CiLike)
                throw new InvalidValueException(FilterFieldValueOperator.CiLike.ToString(), "Operator ciLike is not supported.");
            IshLevel = level;
            FilterValues = filterValues;
            ColumnDefinition = ProjectConfiguration.Current.GetColumnDefinition(RalreRa.Configuration.Enumerations.ToTableName(IshLevel), Element);
            IshOperator = ishOperator;
        }
         /// <summary>
        /// Initializes a new IshBackgroundTaskFilterField instance based on a XPathNavigator.
        /// See XML specification for format.
        /// </summary>
        /// <param name="ishField">XPathNavigator pointing to a "ishfield" XML element.</param>
        public IshBackgroundTaskFilterField(XPathNavigator ishField) : base(ishField)
        {
            string operatorValue = ishField.GetAttribute("ishoperator", "");
            // The comparison ignores case, so any spelling of ciLike in the attribute is refused
            // before the level or value is read.
            if (operatorValue.Equals(FilterFieldValueOperator.CiLike.ToString(), StringComparison.OrdinalIgnoreCase))
                throw new InvalidValueException(FilterFieldValueOperator.CiLike.ToString(), "Operator ciLike is not supported.");
            string levelValue = ishField.GetAttribute("level", "");
            // Unlike IshBackgroundTaskField, an empty level attribute is not defaulted to Task
            // here; it is handed to the converter as it stands.
            IshLevel = RalreRa.Configuration.Enumerations.ConvertToISHBackgroundTaskLevel(levelValue);
            ColumnDefinition = ProjectConfiguration.Current.GetColumnDefinition(RalreRa.Configuration.Enumerations.ToTableName(IshLevel), Element);
            string value = ishField.Value;
            // Without an ishoperator attribute, the text value is required and the base class
            // settles the operator once at least one value is found; with the attribute, the
            // attribute sets the operator.
            if (String.IsNullOrEmpty(operatorValue))
            {
                if (String.IsNullOrEmpty(value)) throw new RequiredParameterNotFoundException("value");
                InitializeFilterValues(value, true, true);
                InitializeFilterFieldValueOperator();
            }
            else
            {
                InitializeFilterFieldValueOperator(operatorValue, false, false);
            }

            // Map value with Management Repository
            string  ishValueType = ishField.GetAttribute("ishvaluetype", "");
            // FilterValues is rebuilt here from the raw text, replacing anything set above.
            switch (IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.NotEqual:
                    FilterValues = this.InitializeFilterValues(new UniqueStringList(value), Element, ishValueType);
                    break;
                case FilterFieldValueOperator.Between:
                case FilterFieldValueOperator.NotBetween:
                case FilterFieldValueOperator.LessThan:
                case FilterFieldValueOperator.GreaterThan:
                case FilterFieldValueOperator.LessThanOrEqual:
                case FilterFieldValueOperator.GreaterThanOrEqual:
                    // Range and comparison operators keep the whole text as one entry, without
                    // splitting or lookup.
                    FilterValues = new UniqueStringList(value);
                    break;
                case FilterFieldValueOperator.In:
                case FilterFieldValueOperator.NotIn:
                {
                    // In and NotIn split the text into several values and pass the list through
                    // the same lookups as Equal.
                    UniqueStringList oneOfValues = StringParser.ParseStringList("value", value, true, true);
                    FilterValues = this.InitializeFilterValues(oneOfValues, Element, ishValueType);
                    break;
                }
                case FilterFieldValueOperator.Like:
                    // Like splits the text the same way but skips the lookups, so the patterns
                    // stay as typed.
                    FilterValues = StringParser.ParseStringList("value", value, true, true);
                    break;
                default:
                    FilterValues = new UniqueStringList(value);
                    break;
            }
        }

        /// <summary>
        /// The element name is matched exactly and case-sensitively, so "STATUS" goes through the
        /// DBACKGROUNDTASKSTATUS lookup while "status" comes back unchanged; any other column is
        /// returned as given.
        /// </summary>
        private UniqueStringList InitializeFilterValues(UniqueStringList values, string element, string ishValueType)
        {
            if (element == "STATUS")
            {
                return FilterValueParser.InitializeLovFilterValues("DBACKGROUNDTASKSTATUS", values, element, ishValueType);
            }
            if (element == "EVENTTYPE")
            {
                return FilterValueParser.InitializeLovFilterValues("DEVENTTYPE", values, element, ishValueType);
            }
            if (element == "USERID")
            {
                return FilterValueParser.InitializeUserFilterValues(values, element, ishValueType);
            }
            return values;
        }

        /// <summary>
        /// Checks that at least one filter value is present and then determines the filter operator.
        /// </summary>
        private void InitializeFilterFieldValueOperator()
        {
            // An empty value list is reported as an equal operator that expects 1 value and found
            // 0.
            if (FilterValues.Count == 0)
            {
                throw new InvalidNumberOfFilterValuesForOperatorException(ColumnDefinition.Name, FilterFieldValueOperator.Equal.ToString().ToLowerInvariant(), Authorization.Current.MultiValueSeparator, FilterValues.Count.ToString(System.Globalization.CultureInfo.InvariantCulture), "1", string.Empty, string.Empty, ColumnDefinition.Name, ColumnDefinition.Type.ToString());
            }
            SpecifyFilterFieldValueOperator();
        }
    }
}
