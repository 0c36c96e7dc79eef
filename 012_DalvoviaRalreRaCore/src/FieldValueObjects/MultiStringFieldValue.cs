/*
 * Holds the current and original lists of strings for one multi-valued text field, and tracks
 * change, emptiness and length limits. The constructors fill both lists and call the base
 * InitializeStatus. SetValue takes another instance's list and calls SetStatus only when the
 * private IsDifferent sees a change. The Equals overloads all funnel into IsDifferent, which is
 * ordinal, case-sensitive and order-sensitive, while Contains defaults to case-insensitive
 * matching. ToStringList always returns a new list, so callers can change it without touching this
 * field.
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
using System.Linq;

namespace Dalvovia.RalreRa.Core.FieldValueObjects
{
    /// <summary>
    /// FieldValueStatus "Status.Matches", "Status.Updated" and "Status.NewValue" are about changes, the actual value is provided in
    /// "Current" and "Original" which expose the actual values
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Base already implements IDisposable")]
    public class MultiStringFieldValue : MultiFieldValue
    {
        /// <summary>
        /// Current strings in order; both constructors assign a non-null list, though individual
        /// entries may be null.
        /// </summary>
        private List<string> _values;
        /// <summary>
        /// Strings last taken as original; this is empty when the instance was built without an
        /// original value.
        /// </summary>
        private List<string> _originalValues;

        public List<string> Value
        {
            get
            {
                return _values;
            }
        }

        public List<string> OriginalValue
        {
            get
            {
                return _originalValues;
            }
        }

        public string this[int index]
        {
            get { return _values[index]; }
        }

        public MultiStringFieldValue(IFieldDefinition fieldDefinition)
            : base(fieldDefinition, false)
        {
            _values = new List<string>();
            _originalValues = new List<string>();
            InitializeStatus();
        }

        /// <summary>
        /// A null value becomes an empty list. With isOriginalValue, both fields share that one
        /// list instance; otherwise the original starts empty.
        /// </summary>
        internal MultiStringFieldValue(IFieldDefinition fieldDefinition, List<string> value, bool isOriginalValue)
            : base(fieldDefinition, isOriginalValue)
        {
            if (value == null)
            {
                value = new List<string>();
            }

            _values = value;
            if (isOriginalValue)
            {
                _originalValues = value;
            }
            else
            {
                _originalValues = new List<string>();
            }
            InitializeStatus();
        }

        public override long Count()
        {
            return _values.Count;
        }

        public override bool IsEmpty(bool original = false)
        {
            List<string> vals = original ? _originalValues : _values;
            int count = vals.Count;
            if (count <= 0)
            {
                return true;
            }
            // A single null or empty entry counts as empty: [""] gives true, while ["", "a"] gives
            // false.
            return (count == 1) && string.IsNullOrEmpty(vals[0]);
        }

        /// <summary>
        /// ishValueType is not used; strings are returned as stored.
        /// </summary>
        public override List<string> ToStringList(IshValueType ishValueType, bool removeDuplicates, bool original = false)
        {
            List<string> vals = original ? _originalValues : _values;
            if (removeDuplicates)
            {
                // Keeps the first occurrence of each string, compared case-sensitively by
                // List.Contains, so "A" and "a" both stay.
                List<string> returnList = new List<string>();
                foreach (string value in vals)
                {
                    if (!returnList.Contains(value))
                    {
                        returnList.Add(value);
                    }
                }
                return returnList;
            }
            // Copies the list so callers never hold the internal instance.
            return new List<string>(vals);
        }

        protected override FieldValueStatus SetValue(FieldValue fieldValue)
        {
            MultiStringFieldValue other = (MultiStringFieldValue)fieldValue;
            // The list is replaced and status refreshed only on a count or element difference.
            if (IsDifferent(this._values, ((MultiStringFieldValue)fieldValue).Value))
            {
                this._values = other.Value;
                SetStatus();
            }
            return this.Status;
        }

        public IEnumerator<string> GetEnumerator()
        {
            return this._values.GetEnumerator();
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            // The cast selects the typed overload below, which compares the lists through
            // IsDifferent.
            return this.Equals((MultiStringFieldValue)obj);
        }

        public bool Equals(MultiStringFieldValue other)
        {
            return this.Equals(other.Value);
        }

        /// <summary>
        /// Uses InvariantCultureIgnoreCase comparison.
        /// </summary>
        public bool Contains(string value)
        {
            return Contains(value, StringComparison.InvariantCultureIgnoreCase);
        }

        public bool Contains(string value, StringComparison stringComparison)
        {
            // Stops at the first entry that matches under stringComparison; an empty list gives
            // false.
            return _values.Any(p => p.Equals(value, stringComparison));
        }

        /// <summary>
        /// True when both lists have the same count and equal strings in the same positions.
        /// </summary>
        public bool Equals(List<string> otherValues)
        {
            return !IsDifferent(this._values, otherValues);
        }

        /// <summary>
        /// A null entry adds nothing to the hash, and joining the strings without a
        /// separator makes ["ab"] and ["a","b"] hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this._values.Count; i++)
            {
                sb.Append(this._values[i]);
            }
            return sb.ToString().GetHashCode();
        }

        public override object ToObject(IshValueType valueType, out Type type)
        {
            if (valueType != IshValueType.value)
            {
                throw new InvalidValueTypeForFieldTypeException(valueType.ToString(), FieldDefinition.Name, string.Format("IshValueType {0} is invalid for {1}", valueType, this.GetType()), FieldDefinition.Id.ToString(System.Globalization.CultureInfo.InvariantCulture), FieldDefinition.Element, FieldDefinition.Type.ToString());
            }
            type = typeof(List<string>);
            // Returns the live current list, not a copy as ToStringList does.
            return this.Value;
        }
        protected override bool IsValid()
        {
            // Every string must be no longer than the base MaximumInStringValue. One over-long
            // entry fails the whole list, and an empty list passes.
            foreach (string value in _values)
            {
                if (value.Length > MaximumInStringValue)
                    return false;
            }
            return true;
        }

        public override bool IsUpdated()
        {
            // Without an original value this always reports true; with one, only an ordinal
            // element-wise difference counts.
            if (HasOriginalValue)
            {
                if (!IsDifferent(this.Value, this.OriginalValue))
                {
                    return false;
                }
            }
            return true;
        }

        protected override void SetOriginalValue()
        {
            // Both fields now share one list. SetValue replaces the reference, so the original
            // keeps the earlier list.
            _originalValues = _values;
        }

        /// <summary>
        /// Custom comparison as it is multivalued, no overload available on List&lt;string&gt;.Equals()
        /// </summary>
        private bool IsDifferent(List<string> values, List<string> otherValues)
        {
            if (values.Count != otherValues.Count)
            {
                return true;
            }
            for (int i = 0; i < values.Count; i++)
            {
                // string.Equals is ordinal and case-sensitive and treats two nulls as equal, so
                // ["a"] against ["A"] is a difference.
                if (!string.Equals(values[i], otherValues[i]))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
