/*
 * Filter condition for a list-of-values field that keeps both the filter strings and the LOVValue
 * objects they resolve to. A filter built from strings looks each string up through
 * LOVValueManagement, by id, by element or by value depending on IshValueType. A filter built from
 * prebuilt LOVValues derives its strings from them. FilterValueIds is the cached set of Ids of the
 * resolved values. Only equality, membership and like operators are accepted.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.FilterFieldValueObjects
{
    /// <summary>Repesents a LOVFilterFielValue class with a filter field value of the type LOV</summary>
    public class LOVFilterFieldValue : FilterFieldValue
    {
        private LOVValues _lovValues;
        private UniqueLongList _filterValueIds;

        #region Internal Construction

        /// <summary>
        /// The base constructor has already run Like normalization, so a value such as "abc" is
        /// looked up as "abc%".
        /// </summary>
        internal LOVFilterFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, FilterFieldValueOperator filterFieldValueOperator, UniqueStringList filterValues, IshValueType ishValueType)
            : base(fieldDefinition, ishLevel, filterFieldValueOperator, filterValues, ishValueType)
        {
            InitializeLovValues();
        }

        /// <summary>
        /// The filter strings come from lovValues.ToStringList() and are marked as
        /// IshValueType.value, and no lookup takes place.
        /// </summary>
        internal LOVFilterFieldValue(IFieldDefinition fieldDefinition, ISHLevel ishLevel, FilterFieldValueOperator filterFieldValueOperator, LOVValues lovValues)
            : base(fieldDefinition, ishLevel, filterFieldValueOperator, lovValues.ToStringList(), IshValueType.value)
        {
            this._lovValues = lovValues;
        }

        /// <summary>
        /// Shares the source filter's LOVValues instance under the new operator.
        /// </summary>
        internal LOVFilterFieldValue(LOVFilterFieldValue filterFieldValue, FilterFieldValueOperator filterFieldValueOperator)
            : base(filterFieldValue, filterFieldValueOperator)
        {
            this._lovValues = filterFieldValue.LovValues;
        }

        #endregion
        #region Properties
        internal LOVValues LovValues => this._lovValues;

        /// <summary>
        /// Built on first read and cached, so later changes to the LOVValues are not reflected.
        /// </summary>
        public UniqueLongList FilterValueIds
        {
            get
            {
                if (_filterValueIds == null)
                {
                    _filterValueIds = new UniqueLongList();
                    foreach (LOVValue lovValue in this._lovValues)
                    {
                        _filterValueIds.Add(lovValue.Id);
                    }
                }
                return _filterValueIds;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Empty means no filter strings, no resolved values, or a single resolved entry that is
        /// null.
        /// </summary>
        public override bool IsEmpty()
        {
            if (this.FilterValues.Count <= 0)
                return true;

            if (this._lovValues == null)
                return true;
            int lovValuesCount = this._lovValues.Count;
            if (lovValuesCount <= 0)
                return true;
            if (lovValuesCount == 1 && this._lovValues[0] == null)
                return true;
            return false;
        }

        /// <summary>
        /// Looks the Id up among the resolved values.
        /// </summary>
        public bool ContainsKey(long filterValueId)
        {
            return this._lovValues.ContainsKey(filterValueId);
        }


        public IEnumerator<LOVValue> GetEnumerator()
        {
            return this._lovValues.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Between, range comparisons and Empty/NotEmpty are rejected for list-of-values fields.
        /// </summary>
        protected override void ValidateFieldOperatorCombination()
        {
            switch (this.IshOperator)
            {
                case FilterFieldValueOperator.Equal:
                case FilterFieldValueOperator.NotEqual:
                case FilterFieldValueOperator.In:
                case FilterFieldValueOperator.NotIn:
                case FilterFieldValueOperator.CiLike:
                case FilterFieldValueOperator.Like:
                    break;
                default:
                    throw new Utilities.Common.Exceptions.InvalidOperatorForFieldTypeException(this.IshOperator.ToString().ToLower(), this.FieldDefinition.Name, "", this.FieldDefinition.Id.ToString(), this.FieldDefinition.Element, this.FieldDefinition.Type.ToString());
            }
        }

        #region Private methods
        /// <summary>Derives a list of LOVValues from the filter field values</summary>
        private void InitializeLovValues()
        {
            var tmpLOVValues = new Management.LOVValueManagement(null);
            if (this.FilterValues.Count > 0)
            {
                this._lovValues = new LOVValues();
                foreach (string filterValue in this.FilterValues)
                {
                    // For the id type, each string is parsed to a long before lookup. Element and
                    // all other types look up by text and differ only in the boolean flag passed.
                    if (this.IshValueType == IshValueType.id)
                    {
                        this._lovValues.Add(
                        tmpLOVValues.GetLOVValue(
                        this.FieldDefinition.LovId,
                        Utilities.Common.IshConverter.ToLong("FilterValue", filterValue)));
                    }
                    else if (this.IshValueType == IshValueType.element)
                    {
                        this._lovValues.Add(
                        tmpLOVValues.GetLOVValue(
                        FieldDefinition.LovId,
                        filterValue,
                        true));
                    }
                    else
                    {
                        this._lovValues.Add(
                        tmpLOVValues.GetLOVValue(
                        FieldDefinition.LovId,
                        filterValue,
                        false));
                    }
                }
            }
            else
            {
                // With no filter strings the list is empty rather than null, so IsEmpty returns
                // true.
                this._lovValues = new LOVValues();
            }
        }
        #endregion

    }
}
