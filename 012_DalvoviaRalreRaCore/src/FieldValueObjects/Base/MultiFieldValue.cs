/*
 * Supplies the string form for fields with several values by joining the ToStringList result with
 * the current authorization's separator; counting, listing and validation stay with subclasses.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.Identity;

namespace Dalvovia.RalreRa.Core.FieldValueObjects.Base
{
    /// <summary>
    /// Represents a multi value field value.
    /// </summary>
    public abstract class MultiFieldValue : FieldValue
    {
        internal MultiFieldValue(IFieldDefinition fieldDefinition, bool hasOriginalValue)
            : base(fieldDefinition, hasOriginalValue) { }

        public override string ToString(IshValueType ishValueType, bool original = false)
        {
            // Emptiness is judged for the same value, current or original, that is being rendered,
            // so an empty one yields an empty string.
            if (this.IsEmpty(original))
                return string.Empty;
            else
                return string.Join(Authorization.Current.MultiValueSeparator, this.ToStringList(ishValueType, false, original));
        }
    }
}
