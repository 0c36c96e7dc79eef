/*
 * Gives single-value fields their count and list forms, both driven by IsEmpty: a value counts as
 * 0 or 1, and its list holds at most one entry, produced by the subclass's ToString.
 */
using System.Collections.Generic;

using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Core.FieldValueObjects.Base
{
    /// <summary>
    /// Represents a single value field value.
    /// </summary>
    public abstract class SingleFieldValue : FieldValue
    {
        internal SingleFieldValue(IFieldDefinition fieldDefinition, bool hasOriginalValue)
            : base(fieldDefinition, hasOriginalValue) { }

        public override long Count()
        {
            // Only the current value is checked here, so the base status check always sees a count
            // of 0 or 1.
            if (this.IsEmpty())
                return 0;
            else
                return 1;
        }

        public override List<string> ToStringList(IshValueType ishValueType, bool removeDuplicates, bool original = false)
        {
            List<string> stringList = new List<string>();
            if (!this.IsEmpty(original))
                stringList.Add(this.ToString(ishValueType, original));
            return stringList;
        }
    }
}
