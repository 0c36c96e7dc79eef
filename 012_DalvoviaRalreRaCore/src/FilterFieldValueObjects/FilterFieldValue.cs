/*
 * Base for one filter condition, made up of a field definition, level, operator, filter strings
 * and the value type those strings express. Each constructor stores the state, asks the subclass
 * whether the operator suits its field type, and then checks and normalizes the number of values.
 * In the normalization, In and NotIn with one value become Equal and NotEqual, and a Like value
 * without "%" gets one appended. The subclass check runs inside the base constructor, before the
 * derived constructor body, so overrides can rely only on base state. GetFilterOperator turns the
 * operator into the text used in database queries.
 */
using System;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Core.FilterFieldValueObjects
{
    /// <summary>Represents an abstract class with a filter field value</summary>
    public abstract class FilterFieldValue
    {
        private Configuration.Interfaces.IFieldDefinition _fieldDefinition;
        /// <summary>
        /// The list is stored as passed in, not copied, so Like normalization clears and refills
        /// the caller's UniqueStringList.
        /// </summary>
        private Utilities.Common.UniqueStringList _filterValues;
        private FilterFieldValueOperator _ishOperator;
        private Configuration.ISHLevel _ishLevel;
        private Configuration.IshValueType _ishValueType;
        private bool _filterApplied;


        #region internal construction

        /// <summary>
        /// The order matters: the operator is validated before
        /// ValidateNumberOfFilterValuesForOperator may rewrite it. For example, In with one value
        /// passes the subclass check as In and only afterwards becomes Equal.
        /// </summary>
        internal FilterFieldValue(Configuration.Interfaces.IFieldDefinition fieldDefinition, Configuration.ISHLevel ishLevel, FilterFieldValueOperator filterFieldValueOperator, Utilities.Common.UniqueStringList filterValues, Configuration.IshValueType ishValueType)
        {
            Initialize(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues, ishValueType);
            ValidateFieldOperatorCombination();
            ValidateNumberOfFilterValuesForOperator();
        }

        /// <summary>
        /// Copies the plain list into a new UniqueStringList, so normalization never touches the
        /// caller's List.
        /// </summary>
        internal FilterFieldValue(Configuration.Interfaces.IFieldDefinition fieldDefinition, Configuration.ISHLevel ishLevel, FilterFieldValueOperator filterFieldValueOperator, List<string> filterValues, Configuration.IshValueType ishValueType)
        {
            Utilities.Common.UniqueStringList tmpFilterValues = new Utilities.Common.UniqueStringList();
            tmpFilterValues.AddRange(filterValues);
            Initialize(fieldDefinition, ishLevel, filterFieldValueOperator, tmpFilterValues, ishValueType);
            ValidateFieldOperatorCombination();
            ValidateNumberOfFilterValuesForOperator();
        }

        /// <summary>
        /// Builds a filter with a different operator over the same field, level, values and value
        /// type, and reruns all validation. The FilterValues instance is shared with the source
        /// filter.
        /// </summary>
        internal FilterFieldValue(FilterFieldValue filterFieldValue, FilterFieldValueOperator filterFieldValueOperator)
            : this(filterFieldValue.FieldDefinition, filterFieldValue.IshLevel, filterFieldValueOperator, filterFieldValue.FilterValues, filterFieldValue.IshValueType)
        {
        }

        #endregion

        #region Class Validation

        /// <summary>Indicates if a filter value is empty</summary>
        public abstract bool IsEmpty();

        protected abstract void ValidateFieldOperatorCombination();

        #endregion

        #region Properties

        public Configuration.Interfaces.IFieldDefinition FieldDefinition => this._fieldDefinition;

        public Utilities.Common.UniqueStringList FilterValues => this._filterValues;

        public FilterFieldValueOperator IshOperator => this._ishOperator;

        public Configuration.ISHLevel IshLevel => this._ishLevel;

        public Configuration.IshValueType IshValueType => this._ishValueType;

        public bool FilterApplied
        {
            get { return this._filterApplied; }
            set { this._filterApplied = value; }
        }

        #endregion

        #region Public methods


        /// <summary>
        /// Returns an empty string when the subclass considers the filter empty or no values exist.
        /// Otherwise the values are joined with the current user's multi-value separator.
        /// </summary>
        public override string ToString()
        {
            if (IsEmpty())
                return String.Empty;
            if (_filterValues.Count == 0)
                return string.Empty;
            return _filterValues.ToString(Identity.Authorization.Current.MultiValueSeparator);
        }

        /// <summary>Returns the operator in string notation which should be processed by multiple databases</summary>
        public string GetFilterOperator()
        {
            return GetFilterOperator(this.IshOperator);
        }

        /// <summary>Returns the operator in string notation which should be processed by multiple databases</summary>
        public static string GetFilterOperator(FilterFieldValueOperator ishOperator)
        {
            switch (ishOperator)
            {
                case FilterFieldValueOperator.Equal:
                    return "=";
                case FilterFieldValueOperator.NotEqual:
                    return "<>";
                case FilterFieldValueOperator.Like:
                case FilterFieldValueOperator.CiLike: // when finding the left part of a parent folder we need to do case-insensitive.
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
                    return "between"; // Oracle support between "X" and "y" - MSSQL requires "X" AND "Y", therefore not yet supported
                case FilterFieldValueOperator.Empty: // Always a NULL check
                    return "is null";
                case FilterFieldValueOperator.NotEmpty: // Always a NOT NULL check
                    return "is not null";
                default:
                    throw new Utilities.Common.Exceptions.NotImplementedException("Unknown FilterFieldValueOperator");
            }
        }
        #endregion
        #region Private methods

        #region Validation and initialization

        private void Initialize(Configuration.Interfaces.IFieldDefinition fieldDefinition, Configuration.ISHLevel ishLevel, FilterFieldValueOperator filterFieldValueOperator, Utilities.Common.UniqueStringList filterValues, Configuration.IshValueType ishValueType)
        {
            this._fieldDefinition = fieldDefinition;
            this._ishLevel = ishLevel;
            this._ishOperator = filterFieldValueOperator;
            this._filterValues = filterValues;
            this._ishValueType = ishValueType;
        }

        /// <summary>
        /// Checks the value count against the operator and may rewrite the operator or the values.
        /// For example, Equal with ["a","b"] throws, In with ["a"] becomes Equal, NotIn with []
        /// throws, Between needs exactly two values, and Empty needs none.
        /// </summary>
        private void ValidateNumberOfFilterValuesForOperator()
        {
            var numberOfFilterValues = this._filterValues.Count;
            switch (this._ishOperator)
            {
                case FilterFieldValueOperator.Equal:
                    ValidateFilterValueCount(numberOfFilterValues, 1);
                    break;
                case FilterFieldValueOperator.NotEqual:
                    ValidateFilterValueCount(numberOfFilterValues, 1);
                    break;
                case FilterFieldValueOperator.In:
                    // Single value is an Equal check
                    if (numberOfFilterValues == 1)
                        this._ishOperator = FilterFieldValueOperator.Equal;
                    // No in functions available
                    if (numberOfFilterValues == 0)
                        throw new Utilities.Common.Exceptions.InvalidNumberOfFilterValuesForOperatorException(this._fieldDefinition.Name, this._ishOperator.ToString().ToLower(), Identity.Authorization.Current.MultiValueSeparator, numberOfFilterValues.ToString(), "more than one", "", this._fieldDefinition.Id.ToString(), this._fieldDefinition.Element, this._fieldDefinition.Type.ToString());
                    break;
                case FilterFieldValueOperator.NotIn:
                    // Single value is an NotEqual check
                    if (numberOfFilterValues == 1)
                        this._ishOperator = FilterFieldValueOperator.NotEqual;
                    // No not in functions available
                    if (numberOfFilterValues == 0)
                        throw new Utilities.Common.Exceptions.InvalidNumberOfFilterValuesForOperatorException(this._fieldDefinition.Name, this._ishOperator.ToString().ToLower(), Identity.Authorization.Current.MultiValueSeparator, numberOfFilterValues.ToString(), "more than one", "", this._fieldDefinition.Id.ToString(), this._fieldDefinition.Element, this._fieldDefinition.Type.ToString());
                    break;
                case FilterFieldValueOperator.Like:
                case FilterFieldValueOperator.CiLike:

                    #region Internal CiLike-Implementation in data access

                    ValidateFilterValueCount(numberOfFilterValues, 1);
                    // The count check above guarantees that exactly one value exists here.
                    string firstFilterValue = this._filterValues[0];
                    // A "%" anywhere leaves the value unchanged. For example, "ab%c" stays as is,
                    // while "abc" becomes "abc%", a prefix match.
                    if (!firstFilterValue.Contains("%"))
                    {
                        this._filterValues.Clear();
                        this._filterValues.Add(firstFilterValue + "%");
                    }
                    break;
                #endregion
                case FilterFieldValueOperator.GreaterThan:
                case FilterFieldValueOperator.LessThan:
                case FilterFieldValueOperator.GreaterThanOrEqual:
                case FilterFieldValueOperator.LessThanOrEqual:
                    ValidateFilterValueCount(numberOfFilterValues, 1);
                    break;
                case FilterFieldValueOperator.Between:
                    ValidateFilterValueCount(numberOfFilterValues, 2);
                    break;
                case FilterFieldValueOperator.Empty:
                case FilterFieldValueOperator.NotEmpty:
                    ValidateFilterValueCount(numberOfFilterValues, 0);
                    break;
            }
        }

        /// <summary>
        /// On a mismatch, the exception carries the field name, the lower-cased operator, the
        /// separator, and the actual and expected counts.
        /// </summary>
        private void ValidateFilterValueCount(int filterValueCount, int expectedValueCount)
        {
            if (filterValueCount != expectedValueCount)
                throw new Utilities.Common.Exceptions.InvalidNumberOfFilterValuesForOperatorException(this._fieldDefinition.Name, this._ishOperator.ToString().ToLower(), Identity.Authorization.Current.MultiValueSeparator, filterValueCount.ToString(), expectedValueCount.ToString(), "", this._fieldDefinition.Id.ToString(), this._fieldDefinition.Element, this._fieldDefinition.Type.ToString());
        }
        #endregion

        #endregion
    }
}
