using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;

using Dalvovia.RalreRa.Core.Identity;

namespace Dalvovia.RalreRa.Core.FieldValueObjects.Base
{
    /// <summary>
    /// Base for a field value that keeps a current and an original value and derives its status
    /// from its field definition.
    /// </summary>
    public abstract class FieldValue
    {
        /// <summary>
        /// Status is not set here; it keeps its default until InitializeStatus or SetStatus runs.
        /// </summary>
        internal FieldValue(IFieldDefinition fieldDefinition, bool hasOriginalValue)
        {
            this.FieldDefinition = fieldDefinition;
            this.HasOriginalValue = hasOriginalValue;
        }

        protected FieldValue(IFieldDefinition fieldDefinition)
            : this(fieldDefinition, false) { }

        #region Properties

        /// <summary>
        /// Gets the fieldmeta.
        /// </summary>
        /// <value>The fieldmeta.</value>
        public IFieldDefinition FieldDefinition { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance has original value.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has original value; otherwise, <c>false</c>.
        /// </value>
        public bool HasOriginalValue { get; private set; }

        /// <summary>
        /// Gets the status of this field value.
        /// </summary>
        /// <value>
        /// Status of the value.
        /// </value>
        public FieldValueStatus Status { get; private set; }

        protected int MaximumInStringValue { get => this.FieldDefinition.MaximumInStringValue; }

        protected int MaximumLongTextSegmentSize { get => this.FieldDefinition.MaximumLongTextSegmentSize; }

        #endregion
        #region Methods

        /// <summary>
        /// Gets the single count.
        /// </summary>
        /// <returns></returns>
        public abstract long Count();

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.ToString(IshValueType.value, false);
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <param name="original">if set to <c>true</c> [original].</param>
        /// <returns></returns>
        public abstract string ToString(IshValueType ishValueType, bool original = false);

        /// <summary>
        /// Converts to stringlist.
        /// </summary>
        /// <returns></returns>
        public List<string> ToStringList()
        {
            return this.ToStringList(IshValueType.value, false);
        }

        /// <summary>
        /// Converts to stringlist.
        /// </summary>
        /// <returns></returns>
        public abstract List<string> ToStringList(IshValueType ishValueType, bool removeDuplicates, bool original = false);

        /// <summary>
        /// Determines whether [is empty] [the specified original].
        /// </summary>
        /// <param name="original">if set to <c>true</c> [original].</param>
        /// <returns>
        /// 	<c>true</c> if [is empty] [the specified original]; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool IsEmpty(bool original = false);

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        /// 	<c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public abstract override bool Equals(object obj);

        /// <summary>
        /// Equals helper method
        /// </summary>
        /// <returns></returns>
        public static bool operator ==(FieldValue a, FieldValue b)
        {
            // Covers the same instance and both null; the casts to object below keep the null
            // checks from calling this operator again.
            if (ReferenceEquals(a, b))
                return true;
            if ((object)a == null || (object)b == null)
                return false;
            return a.Equals(b);
        }

        /// <summary>
        /// Equals helper method
        /// </summary>
        /// <returns></returns>
        public static bool operator !=(FieldValue a, FieldValue b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public abstract override int GetHashCode();

        public abstract object ToObject(IshValueType valueType, out Type type);

        /// <summary>
        /// Whole numbers always pass; otherwise the fraction's text must be at most 12 characters.
        /// For example 3.25 leaves 0.25 ("0.25", 4 characters), so it passes.
        /// </summary>
        protected bool IsValidNumber(decimal value)
        {
            decimal valueTruncated = decimal.Truncate(value);
            if (valueTruncated == value)
                return true;
            decimal difference = Math.Abs(value - valueTruncated);
            // The text keeps the leading "0" and separator and any trailing zeros of the scale, so
            // this allows about ten fractional digits, and 1.50 counts as "0.50".
            if (difference.ToString().Length <= 12)
                return true;
            return false;
        }

        protected void InitializeStatus()
        {
            // A value loaded with an original is taken as Valid without checks; only new values go
            // through GetStatus.
            if (this.HasOriginalValue)
                this.Status = FieldValueStatus.Valid;
            else
                this.Status = this.GetStatus();
        }

        protected void SetStatus()
        {
            FieldValueStatus status = this.GetStatus();
            // Updated replaces Valid only, so a changed but failing value reports its failure
            // instead of Updated.
            if (status == FieldValueStatus.Valid && this.IsUpdated())
                status = FieldValueStatus.Updated;
            this.Status = status;
        }

        private FieldValueStatus GetStatus()
        {
            // Checks run in this order and the first failure wins, so an empty mandatory value
            // reports NotEnoughValues and never reaches IsValid.
            long count = this.Count();
            if (this.FieldDefinition.IsMandatory() && count == 0)
            {
                return FieldValueStatus.NotEnoughValues;
            }
            // Single value fields cannot contain more then 1 value.
            if (!this.FieldDefinition.IsMultiValue() && count > 1)
            {
                return FieldValueStatus.TooManyValues;
            }
            if (!this.IsValid())
            {
                return FieldValueStatus.InvalidValue;
            }
            return FieldValueStatus.Valid;
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        protected abstract bool IsValid();

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="fieldValue">The fieldvalue.</param>
        /// <returns></returns>
        protected abstract FieldValueStatus SetValue(FieldValue fieldValue);

        /// <summary>
        /// Updates the original value.
        /// </summary>
        internal void Commit()
        {
            // Only an Updated value is committed; invalid or unchanged values keep their status
            // and their original value.
            if (this.Status == FieldValueStatus.Updated)
            {
                this.SetOriginalValue();
                this.HasOriginalValue = true;
                this.Status = FieldValueStatus.Valid;
            }
        }

        /// <summary>
        /// Returns true is the current value is updated.
        /// </summary>
        /// <returns></returns>
        public abstract bool IsUpdated();

        /// <summary>
        /// Sets the original value to the current value.
        /// </summary>
        protected abstract void SetOriginalValue();

        /// <summary>
        /// Updates the current value.
        /// </summary>
        /// <param name="fieldValue">The fieldvalue.</param>
        /// <returns></returns>
        public FieldValueStatus Update(FieldValue fieldValue)
        {
            // The returned status comes from the subclass's SetValue.
            return this.SetValue(fieldValue);
        }

        #endregion
    }
}
