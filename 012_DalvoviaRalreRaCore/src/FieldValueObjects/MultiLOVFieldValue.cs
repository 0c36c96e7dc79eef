/*
 * Holds the current and original lists of list-of-values entries for one multi-valued field, and
 * reports whether the current list has changed, is empty or fits the field's list. Either
 * constructor fills both lists and then calls the base InitializeStatus. SetValue takes in another
 * instance's list and calls SetStatus only when LOVValues.Equals finds a difference.
 * SetOriginalValue makes the current list the original, and IsUpdated compares the two after that.
 * Count, IsEmpty, ToStringList and ToObject read the current list, or the original where an
 * original flag is passed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.Utilities.Common.Exceptions;
using System.Text;

namespace Dalvovia.RalreRa.Core.FieldValueObjects
{
    /// <summary>
    /// FieldValueStatus "Status.Matches", "Status.Updated" and "Status.NewValue" are about changes, the actual value is provided in
    /// "Current" and "Original" which expose the actual values
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Base already implements IDisposable")]
    public class MultiLOVFieldValue : MultiFieldValue
    {
        /// <summary>
        /// Current entries; both constructors assign a list, and SetValue swaps in another
        /// instance's list.
        /// </summary>
        private LOVValues _values;
        /// <summary>
        /// Entries last taken as original; this is an empty list when the instance was built
        /// without an original value.
        /// </summary>
        private LOVValues _originalValues;

        public LOVValues Value
        {
            get
            {
                return _values;
            }
        }

        public LOVValues OriginalValue
        {
            get
            {
                return _originalValues;
            }
        }

        /// <summary>
        /// Reads the current list only; the index bounds are those of LOVValues.
        /// </summary>
        public LOVValue this[int index]
        {
            get { return _values[index]; }
        }

        public MultiLOVFieldValue(IFieldDefinition fieldDefinition)
            : base(fieldDefinition, false)
        {
            _values = new LOVValues();
            _originalValues = new LOVValues();
            InitializeStatus();
        }

        /// <summary>
        /// A null value becomes an empty list. With isOriginalValue, both fields share that one
        /// list instance; otherwise the original starts empty. InitializeStatus runs only after
        /// both fields are assigned.
        /// </summary>
        internal MultiLOVFieldValue(IFieldDefinition fieldDefinition, LOVValues value, bool isOriginalValue)
            : base(fieldDefinition, isOriginalValue)
        {
            if (value == null)
            {
                value = new LOVValues();
            }

            _values = value;
            if (isOriginalValue)
            {
                _originalValues = value;
            }
            else
            {
                _originalValues = new LOVValues();
            }
            InitializeStatus();
        }

        /// <summary>
        /// Matches on Id alone, so an entry with the same Id but a different element or text still
        /// counts as contained. The loop stops at the first match.
        /// </summary>
        public bool Contains(LOVValue lovValue)
        {
            bool contains = false;
            foreach (LOVValue value in _values)
            {
                if (value.Id == lovValue.Id)
                {
                    contains = true;
                    break;
                }
            }
            return contains;
        }

        public override long Count()
        {
            return _values.Count;
        }

        /// <summary>
        /// Picks the current or original list. A list holding one null entry counts as empty:
        /// [null] gives true, while [null, x] gives false.
        /// </summary>
        public override bool IsEmpty(bool original = false)
        {
            LOVValues vals = original ? _originalValues : _values;
            int count = vals.Count;
            if (count <= 0)
            {
                return true;
            }
            return (count == 1) && (null == vals[0]);
        }

        public override List<string> ToStringList(IshValueType ishValueType, bool removeDuplicates, bool original = false)
        {
            // Formatting and duplicate removal for the chosen list are left to
            // LOVValues.ToStringList.
            return (original ? _originalValues : _values).ToStringList(ishValueType, removeDuplicates);
        }

        protected override FieldValueStatus SetValue(FieldValue fieldValue)
        {
            // The cast throws InvalidCastException when fieldValue is another FieldValue class.
            MultiLOVFieldValue other = (MultiLOVFieldValue)fieldValue;
            // Only a difference found by LOVValues.Equals replaces the list and refreshes status;
            // otherwise Status is returned unchanged.
            if (!this._values.Equals(other.Value))
            {
                this._values = other.Value;
                SetStatus();
            }
            return this.Status;
        }

        public IEnumerator<LOVValue> GetEnumerator()
        {
            return this._values.GetEnumerator();
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            MultiLOVFieldValue other = (MultiLOVFieldValue)obj;
            // Equality rests only on the current lists; original values and status are not
            // compared.
            return this._values.Equals(other._values);
        }

        public override int GetHashCode()
        {
            // Builds one string from every Id in list order and hashes it, so the same Ids in the
            // same order give the same hash.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this._values.Count; i++)
            {
                sb.Append(this._values[i].Id.ToString());
            }
            return sb.ToString().GetHashCode();
        }

        public override object ToObject(IshValueType valueType, out Type type)
        {
            // The result is always a List<object> of boxed items; the out type names the element
            // type callers should expect for valueType.
            List<object> returnValues = new List<object>();
            foreach (LOVValue value in _values)
            {
                object returnValue = null;
                switch (valueType)
                {
                    case IshValueType.id:
                        returnValue = value.Id;
                        break;
                    case IshValueType.element:
                        returnValue = value.Element;
                        break;
                    case IshValueType.value:
                        returnValue = value.Value;
                        break;
                    // Any other valueType throws on the first entry.
                    default:
                        throw new InvalidValueTypeForFieldTypeException(valueType.ToString(), FieldDefinition.Name, string.Format("IshValueType {0} is invalid for {1}", valueType, this.GetType()), FieldDefinition.Id.ToString(), FieldDefinition.Element, FieldDefinition.Type.ToString());
                }
                returnValues.Add(returnValue);
            }
            switch (valueType)
            {
                case IshValueType.id:
                    type = typeof(List<Int64>);
                    break;
                case IshValueType.element:
                    type = typeof(List<string>);
                    break;
                case IshValueType.value:
                    type = typeof(List<string>);
                    break;
                // Reached only when _values is empty. In that case an unsupported valueType throws
                // nothing, type is null and an empty list is returned.
                default:
                    type = null;
                    break;
            }
            return returnValues;
        }

        protected override bool IsValid()
        {
            // Every entry must carry the LovId of the field definition. One mismatch makes the
            // whole list invalid, and an empty list is valid.
            foreach (LOVValue value in _values)
            {
                if (value.LovId != this.FieldDefinition.LovId)
                    return false;
            }
            return true;
        }

        public override bool IsUpdated()
        {
            // Without an original value the field always reports itself as updated; with one, only
            // a difference found by LOVValues.Equals counts.
            if (HasOriginalValue)
            {
                if (this._values.Equals(this._originalValues))
                {
                    return false;
                }
            }
            return true;
        }

        protected override void SetOriginalValue()
        {
            // Both fields now point at one list instance. SetValue replaces the reference rather
            // than editing the list, so the original keeps the earlier entries.
            _originalValues = _values;
        }
    }
}
