/*
 * Builds one filter condition on an event-monitor column, either from explicit arguments or from
 * an ishfield XML node. Both constructors look up the column definition in the table that belongs
 * to the event level, so the level must be set first. Raw filter values are then rewritten into
 * the stored form that the operator needs. Event level, status and event data type names become
 * their stored strings, user values go through FilterValueParser, and list operators split the
 * text into several values. Operator parsing and the plain value set-up live in the base class and
 * are called here in a fixed order.
 */
using System;
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;
using CoreEnumerations = Dalvovia.RalreRa.Core.Enumerations;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// The field is bound to a single event level, Progress or Detail, and the level decides which
    /// table the column comes from and how status values are read.
    /// </summary>
    public class IshEventFilterField : BaseIshFilterField, IIshField<ISHEventMonitorLevel>
    {
        public ISHEventMonitorLevel IshLevel { get; }
        public ColumnDefinition     ColumnDefinition { get; }

        public IshEventFilterField(string element, ISHEventMonitorLevel level, FilterFieldValueOperator ishOperator, UniqueStringList filterValues, IProjectConfiguration configuration = null)
            : base(element, ishOperator, filterValues, configuration)
        {
            IshLevel = level;
            // The lookup depends on IshLevel, which is why the level is assigned on the line
            // before it.
            ColumnDefinition = Configuration.GetColumnDefinition(IshLevel.ToTableName(), element);
            // Only the equality and membership operators have their values normalized here, and
            // only through the overload without a value type, so USERID gets no user mapping on
            // this path. Values for Under and the comparison operators are kept exactly as they
            // were passed in.
            switch (IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.NotEqual:
                case FilterFieldValueOperator.In:
                case FilterFieldValueOperator.NotIn:
                    FilterValues = InitializeFilterValues(FilterValues, Element);
                    break;
            }
        }

        public IshEventFilterField(XPathNavigator ishField) : base(ishField)
        {
            // The level has to be known before the column lookup and before any STATUS conversion,
            // because both depend on it.
            var ishLevel = ishField.GetAttribute("level", "");
            IshLevel = ishLevel.ToISHEventMonitorLevel();
            // Filtering on the event identifier columns through XML is refused outright, before
            // any column lookup is done.
            if (Element == "PROGRESSID")
                throw new InvalidFieldException(Element);
            if (Element == "DETAILID")
                throw new InvalidFieldException(Element);
            ColumnDefinition = Configuration.GetColumnDefinition(IshLevel.ToTableName(), Element);
            var ishOperator = ishField.GetAttribute("ishoperator", "");
            var value       = ishField.Value;
            //Should not happen anymore, pre-validate
            if (ishOperator == string.Empty)
            {
                // With no operator attribute, the values are set up first because the operator is
                // chosen afterwards from how many values there are.
                InitializeFilterValues(value, true, true);
                // This must run after the values exist: it throws when the list is empty and
                // otherwise lets the base class pick the operator.
                InitializeFilterFieldValueOperator();
                return;
            }
            // "ishoperator" attribute specified
            InitializeFilterFieldValueOperator(ishOperator, false, false);
            // Empty value means is empty or is not empty depending on the operator
            if (value == string.Empty)
            {
                // The empty text is passed straight to the base set-up and skips value type
                // handling and element-specific conversion.
                InitializeFilterValues(value, true, true);
                return;
            }
            // The ishvaluetype attribute matters only for USERID, where it tells the user parser
            // how to read each value.
            var ishValueType = ishField.GetAttribute("ishvaluetype", "");
            InitializeFilterValues(value, ishValueType);
        }

        private void InitializeFilterValues(string value, string ishValueType)
        {
            FilterValues = BuildFilterValues(value, ishValueType);
        }

        /// <summary>
        /// Picks a value shape based on the operator. For example, In with the text "a, b" (when
        /// the separator is a comma) is parsed into two values and each is then normalized, whereas
        /// GreaterThan keeps "a, b" as one untouched value.
        /// </summary>
        private UniqueStringList BuildFilterValues(string value, string ishValueType)
        {
            switch (IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.NotEqual:
                    return InitializeFilterValues(new UniqueStringList(value), Element, ishValueType);
                case FilterFieldValueOperator.In:
                case FilterFieldValueOperator.NotIn:
                    // The two true flags are passed to the shared list parser as they stand; the
                    // values it returns are then normalized by element.
                    var filterValue = StringParser.ParseStringList("value", value, true, true);
                    return InitializeFilterValues(filterValue, Element, ishValueType);
                // Under accepts several values, but they are not normalized by element.
                case FilterFieldValueOperator.Under:
                    return StringParser.ParseStringList("value", value, true, true);
                case FilterFieldValueOperator.GreaterThan:
                case FilterFieldValueOperator.GreaterThanOrEqual:
                case FilterFieldValueOperator.LessThan:
                case FilterFieldValueOperator.LessThanOrEqual:
                // The comparison operators, and any operator not listed, compare against the
                // single raw text.
                default:
                    return new UniqueStringList(value);
            }
        }

        private UniqueStringList InitializeFilterValues(UniqueStringList values, string element, string ishValueType)
        {
            // User values can be given in different forms, so they go to a dedicated parser along
            // with the value type; every other element goes to the element-based normalization.
            if (element == "USERID")
            {
                return FilterValueParser.InitializeUserFilterValues(values, element, ishValueType);
            }

            return InitializeFilterValues(values, element);
        }

        /// <summary>
        /// Rewrites the values into the form stored in the database for three special columns and
        /// returns every other list unchanged, as the same instance.
        /// </summary>
        private UniqueStringList InitializeFilterValues(UniqueStringList values, string element)
        {
            if (element == "EVENTLEVEL")
            {
                UniqueStringList eventLevelValues = new UniqueStringList();
                foreach (string filterValue in values)
                {
                    // Enum.Parse is case-sensitive and throws ArgumentException for an unknown
                    // name. A numeric string is accepted as its number. Either way the stored
                    // value is the decimal string of the underlying integer.
                    int level = (int) Enum.Parse(typeof(EventLevel), filterValue);
                    eventLevelValues.Add(IshConverter.ToString(level));
                }

                return eventLevelValues;
            }
            else if (element == "STATUS")
            {
                var statusValues = new UniqueStringList();
                // Each status is converted to its enum and back to text, so any accepted spelling
                // ends up in its canonical form for that level.
                if (IshLevel == ISHEventMonitorLevel.Progress) // InitializeFilterValues for Progress
                {
                    foreach (string filtervalue in values)
                    {
                        var statusString = CoreEnumerations.ConvertProgressStatusToString(CoreEnumerations.ConvertToProgressStatus(filtervalue));
                        statusValues.Add(statusString);
                    }
                }
                else if (IshLevel == ISHEventMonitorLevel.Detail) // InitializeFilterValues for Detail
                {
                    foreach (string filtervalue in values)
                    {
                        string statusString = CoreEnumerations.ConvertDetailStatusToString(CoreEnumerations.ConvertToDetailStatus(filtervalue));
                        statusValues.Add(statusString);
                    }
                }

                // For a level other than Progress or Detail, neither loop runs and an empty list
                // is returned.
                return statusValues;
            }
            else if (element == "EVENTDATATYPE")
            {
                UniqueStringList eventDataTypeValues = new UniqueStringList();
                foreach (string filterValue in values)
                {
                    int eventDataType = (int) Enum.Parse(typeof(EventDataType), filterValue);
                    eventDataTypeValues.Add(IshConverter.ToString(eventDataType));
                }

                return eventDataTypeValues;
            }

            // all other fields dont need special initializing
            return values;
        }

        /// <summary>
        /// This check is only used when no operator was given. At least one value is required, and
        /// the exception reports equal as the implied operator, with an expected count of 1.
        /// </summary>
        private void InitializeFilterFieldValueOperator()
        {
            if (FilterValues.Count == 0)
            {
                throw new InvalidNumberOfFilterValuesForOperatorException(ColumnDefinition.Name, FilterFieldValueOperator.Equal.ToString().ToLowerInvariant(), Authorization.Current.MultiValueSeparator, IshConverter.ToString(FilterValues.Count), "1", "", "", ColumnDefinition.Name, ColumnDefinition.Type.ToString());
            }

            SpecifyFilterFieldValueOperator();
        }
    }
}
