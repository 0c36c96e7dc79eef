/*
 * Holds the current and original lists of decimals for one multi-valued numeric field, and tracks
 * whether the current list has changed, is empty or holds valid numbers. The constructors fill
 * both lists and call the base InitializeStatus. SetValue takes another instance's list and calls
 * SetStatus only when the private IsDifferent finds a change. IsDifferent also drives IsUpdated,
 * comparing the lists element by element in order. ToStringList formats each number with
 * IshConverter, using the decimal separator from Authorization.Current.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using System.Text;

namespace Dalvovia.RalreRa.Core.FieldValueObjects
{
    /// <summary>
    /// FieldValueStatus "Status.Matches", "Status.Updated" and "Status.NewValue" are about changes, the actual value is provided in
    /// "Current" and "Original" which expose the actual values
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Base already implements IDisposable")]
    public class MultiNumberFieldValue : MultiFieldValue
    {
        /// <summary>
        /// Current numbers in order; both constructors assign a non-null list.
        /// </summary>
        private List<decimal> _values;
        /// <summary>
        /// Numbers last taken as original; this is empty when the instance was built without an
        /// original value.
        /// </summary>
        private List<decimal> _originalValues;

        public List<decimal> Value
        {
            get
            {
                return _values;
            }
        }

        public List<decimal> OriginalValue
        {
            get
            {
                return _originalValues;
            }
        }

        /// <summary>
        /// Reads the current list; an index outside 0..Count-1 throws ArgumentOutOfRangeException
        /// from List&lt;decimal&gt;.
        /// </summary>
        public decimal this[int index]
        {
            get { return _values[index]; }
        }

        public MultiNumberFieldValue(IFieldDefinition fieldDefinition)
            : base(fieldDefinition, false)
        {
            _values = new List<decimal>();
            _originalValues = new List<decimal>();
            InitializeStatus();
        }

        /// <summary>
        /// A null value becomes an empty list. With isOriginalValue, both fields share that one
        /// list instance; otherwise the original starts empty.
        /// </summary>
        public MultiNumberFieldValue(IFieldDefinition fieldDefinition, List<decimal> value, bool isOriginalValue)
            : base(fieldDefinition, isOriginalValue)
        {
            if (value == null)
            {
                value = new List<decimal>();
            }

            _values = value;
            if (isOriginalValue)
            {
                _originalValues = value;
            }
            else
            {
                _originalValues = new List<decimal>();
            }
            InitializeStatus();
        }

        public override long Count()
        {
            return _values.Count;
        }

        public override bool IsEmpty(bool original = false)
        {
            // A single decimal.MinValue entry is treated as empty: [MinValue] gives true, while
            // [MinValue, 3] gives false.
            List<decimal> vals = original ? _originalValues : _values;
            int count = vals.Count;
            if (count <= 0)
            {
                return true;
            }
            return (count == 1) && (decimal.MinValue == vals[0]);
        }

        

        public override List<string> ToStringList(IshValueType ishValueType, bool removeDuplicates, bool original = false)
        {
            List<decimal> vals = original ? _originalValues : _values;
            List<string> list = new List<string>();
            // An empty list, including one holding a lone decimal.MinValue, yields no strings
            // rather than a formatted MinValue.
            if (!this.IsEmpty(original))
            {
                for (int i = 0; i < vals.Count; i++)
                {
                    string val = IshConverter.ToString(vals[i], Authorization.Current.NumberDecimalSeparator);
                    // Duplicates are judged on the formatted text, so two numbers that
                    // IshConverter renders alike count as one. The first is kept and the order is
                    // preserved.
                    if (removeDuplicates)
                    {
                        if (!list.Contains(val))
                        {
                            list.Add(val);
                        }
                    }
                    else
                    {
                        list.Add(val);
                    }
                }
            }
            return list;
        }

        protected override FieldValueStatus SetValue(FieldValue fieldValue)
        {
            MultiNumberFieldValue other = (MultiNumberFieldValue)fieldValue;
            // Swaps in the other list and refreshes status only when the counts or any element
            // differ; for example, [1,2] against [2,1] is a change.
            if (IsDifferent(this._values, ((MultiNumberFieldValue)fieldValue).Value))
            {
                this._values = other.Value;
                SetStatus();
            }
            return this.Status;
        }

        public IEnumerator<decimal> GetEnumerator()
        {
            return this._values.GetEnumerator();
        }

        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            // Uses the same order-sensitive element comparison as IsDifferent; original values are
            // not compared.
            MultiNumberFieldValue other = (MultiNumberFieldValue)obj;
            if (this._values.Count != other._values.Count)
            {
                return false;
            }
            for (int i = 0; i < _values.Count; i++)
            {
                if (this._values[i] != other._values[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Uses decimal equality, so 2.0 and 2 match.
        /// </summary>
        public bool Contains(decimal value)
        {
            return this._values.Contains(value);
        }

        /// <summary>
        /// Each value's hash code is appended with no separator between values, so different
        /// lists may give the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this._values.Count; i++)
            {
                sb.Append(this._values[i].GetHashCode());
            }
            return sb.ToString().GetHashCode();
        }

        public override object ToObject(IshValueType valueType, out Type type)
        {
            // Only IshValueType.value is accepted; anything else throws with the field's name, id,
            // element and type.
            if (valueType != IshValueType.value)
            {
                throw new InvalidValueTypeForFieldTypeException(valueType.ToString(), FieldDefinition.Name, string.Format("IshValueType {0} is invalid for {1}", valueType, this.GetType()), FieldDefinition.Id.ToString(System.Globalization.CultureInfo.InvariantCulture), FieldDefinition.Element, FieldDefinition.Type.ToString());
            }
            type = typeof(List<decimal>);
            // Returns the live current list, not a copy.
            return this.Value;
        }

        protected override bool IsValid()
        {
            // Each number must pass the base IsValidNumber; an empty list is valid.
            foreach (decimal value in _values)
            {
                if (!IsValidNumber(value))
                    return false;
            }
            return true;
        }

        public override bool IsUpdated()
        {
            // Without an original value this always reports true.
            if (HasOriginalValue)
            {
                if (!IsDifferent(this._values, this._originalValues))
                {
                    return false;
                }
            }
            return true;
        }

        protected override void SetOriginalValue()
        {
            // Both fields now share one list instance. SetValue replaces the reference, so the
            // original keeps the earlier list.
            _originalValues = _values;
        }
        /// <summary>
        /// Returns true on a count mismatch or at the first position where the values differ.
        /// Decimal comparison ignores scale, so 1.0 and 1.00 match.
        /// </summary>
        private bool IsDifferent(List<decimal> values, List<decimal> newValues)
        {
            if (values.Count != newValues.Count)
            {
                return true;
            }
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i] != newValues[i])
                {
                    return true;
                }
            }
            return false;
        }
    }
}
