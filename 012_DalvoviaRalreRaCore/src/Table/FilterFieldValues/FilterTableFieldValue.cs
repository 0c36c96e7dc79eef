/*
 * Describes one filter condition on a table column: a column, an operator and a list of string
 * values. The constructor first lets the subclass reject operators that do not fit its column
 * type. It then checks the number of values against the operator, switching between Equal and In
 * (and NotEqual and NotIn) by value count and adding a trailing % to Like patterns.
 * GetFilterOperator turns the final operator into SQL operator text, and FilterTableFieldValues
 * gathers several conditions in the order they are added.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Enumerable = System.Linq.Enumerable;

namespace Dalvovia.RalreRa.Core.Table.FilterFieldValues
{
    public abstract class FilterTableFieldValue
    {
        public TableDefinition TableDefinition => this.ColumnDefinition.TableDefinition;

        public ColumnDefinition ColumnDefinition { get; }

        /// <summary>
        /// Can differ from the operator passed in, since the count check in the constructor may
        /// rewrite it.
        /// </summary>
        public FilterFieldValueOperator IshOperator { get; private set; }

        /// <summary>
        /// For Like, the constructor may replace the list's only entry with a wildcard version.
        /// </summary>
        public UniqueStringList FilterValues { get; }

        protected FilterTableFieldValue(ColumnDefinition columnDefinition, UniqueStringList filterValues,
            FilterFieldValueOperator ishOperator)
        {
            this.ColumnDefinition = columnDefinition;
            this.IshOperator = ishOperator;
            this.FilterValues = filterValues;
            // The combination check sees the operator as given, before the count check can rewrite
            // it. It is a virtual call from the base constructor, so a subclass override runs
            // before the subclass's own constructor body and cannot rely on fields that body sets.
            this.ValidateOperatorCombination();
            this.ValidateNumberOfFilterValuesForOperator();
        }

        public override string ToString()
        {
            // An empty filter gives an empty string; otherwise the values are rendered with the
            // current user's multi-value separator.
            if (this. IsEmpty())
                return string.Empty;
            return this.FilterValues.Count != 0
                ? this.FilterValues.ToString(Authorization.Current.MultiValueSeparator)
                : string.Empty;
        }

        public bool IsEmpty()
        {
            int count = this.FilterValues.Count;
            if (count <= 0)
                return true;
            // A single empty string counts as no filter, as does an empty list.
            return (count == 1) && (this.FilterValues[0] == string.Empty);
        }

        public string GetFilterOperator()
        {
            // Empty and NotEmpty map to "is null" and "is not null", which take no value, matching
            // the zero-value rule in the count check; any operator not listed throws
            // NotImplementedException.
            switch (this.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    return "=";
                case FilterFieldValueOperator.NotEqual:
                    return "<>";
                case FilterFieldValueOperator.Like:
                    return "like";
                case FilterFieldValueOperator.GreaterThan:
                    return ">";
                case FilterFieldValueOperator.GreaterThanOrEqual:
                    return ">=";
                case FilterFieldValueOperator.LessThan:
                    return "<";
                case FilterFieldValueOperator.LessThanOrEqual:
                    return "<=";
                case FilterFieldValueOperator.In:
                    return "in";
                case FilterFieldValueOperator.NotIn:
                    return "not in";
                case FilterFieldValueOperator.Between:
                    return "between";
                case FilterFieldValueOperator.Empty:
                    return "is null";
                case FilterFieldValueOperator.NotEmpty:
                    return "is not null";
                default:
                    throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Unknown FilterFieldValueOperator");
            }
        }

        protected abstract void ValidateOperatorCombination();

        private void ValidateNumberOfFilterValuesForOperator()
        {
            int count = this.FilterValues.Count;
            switch (this.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                    // Several values switch the operator to In and skip the count check; only
                    // zero values still throws.
                    if (count > 1)
                        this.IshOperator = FilterFieldValueOperator.In;
                    else
                        this.ValidateFilterValueCount(count, 1);
                    break;
                case FilterFieldValueOperator.NotEqual:
                    if (count > 1)
                        this.IshOperator = FilterFieldValueOperator.NotIn;
                    else
                        this.ValidateFilterValueCount(count, 1);
                    break;
                case FilterFieldValueOperator.In:
                    // For In, no values throws, one value becomes Equal, and two or more keep In.
                    switch (count)
                    {
                        case 0:
                            throw new InvalidNumberOfTableFilterValuesForOperatorException(this.ColumnDefinition.Name,
                                this.IshOperator.ToString().ToLower(),
                                Authorization.Current.MultiValueSeparator.ToString(), count.ToString(),
                                "more than one", "", this.ColumnDefinition.TableDefinition.Name,
                                this.ColumnDefinition.Type.ToString());
                        case 1:
                            this.IshOperator = FilterFieldValueOperator.Equal;
                            break;
                    }

                    break;
                case FilterFieldValueOperator.NotIn:
                    // Same for NotIn: zero values throws, one becomes NotEqual, and more keep
                    // NotIn.
                    switch (count)
                    {
                        case 0:
                            throw new InvalidNumberOfTableFilterValuesForOperatorException(this.ColumnDefinition.Name,
                                this.IshOperator.ToString().ToLower(),
                                Authorization.Current.MultiValueSeparator.ToString(), count.ToString(),
                                "more than one", "", this.ColumnDefinition.TableDefinition.Name,
                                this.ColumnDefinition.Type.ToString());
                        case 1:
                            this.IshOperator = FilterFieldValueOperator.NotEqual;
                            break;
                    }

                    break;
                case FilterFieldValueOperator.Like:
                    // The count check comes first, so FilterValues[0] below always reads the
                    // single entry.
                    this.ValidateFilterValueCount(count, 1);
                    string filterValue1 = this.FilterValues[0];
                    // A pattern without % becomes a prefix match, so "abc" becomes "abc%"; a
                    // pattern that already holds % anywhere is kept as given.
                    if (!filterValue1.Contains("%"))
                    {
                        this.FilterValues.Clear();
                        this.FilterValues.Add(filterValue1 + "%");
                        break;
                    }

                    break;
                case FilterFieldValueOperator.GreaterThan:
                case FilterFieldValueOperator.GreaterThanOrEqual:
                case FilterFieldValueOperator.LessThan:
                case FilterFieldValueOperator.LessThanOrEqual:
                    // Comparison operators take exactly one value.
                    this.ValidateFilterValueCount(count, 1);
                    break;
                case FilterFieldValueOperator.Between:
                    // Between takes exactly two values.
                    this.ValidateFilterValueCount(count, 2);
                    break;
                case FilterFieldValueOperator.Empty:
                case FilterFieldValueOperator.NotEmpty:
                    // Empty and NotEmpty test for null, so any supplied value is rejected.
                    this.ValidateFilterValueCount(count, 0);
                    break;
            }
        }

        private void ValidateFilterValueCount(int filterValueCount, int expectedValueCount)
        {
            // The exception reports the column, operator, separator, the count given and the count
            // expected, plus the table name and column type.
            if (filterValueCount != expectedValueCount)
                throw new InvalidNumberOfTableFilterValuesForOperatorException(this.ColumnDefinition.Name,
                    this.IshOperator.ToString().ToLower(),
                    Authorization.Current.MultiValueSeparator.ToString(), filterValueCount.ToString(),
                    expectedValueCount.ToString(), "", this.ColumnDefinition.TableDefinition.Name,
                    this.ColumnDefinition.Type.ToString());
        }
    }

    public class FilterTableFieldValues
    {
        /// <summary>
        /// A plain list: conditions keep their insertion order and duplicates are allowed.
        /// </summary>
        private List<FilterTableFieldValue> _list = new List<FilterTableFieldValue>();

        public void Add(FilterTableFieldValue filterTableFieldValue)
        {
            this._list.Add(filterTableFieldValue);
        }
        public IEnumerator<FilterTableFieldValue> GetEnumerator()
        {
            return this._list.GetEnumerator();
        }
    }
}
