/*
 * Holds a blob column's field value as a string; the constructor sets Value to "0x0" and nothing
 * in this class changes it, so IsNull returns false and ToString returns that string.
 */
using System;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;

namespace Dalvovia.RalreRa.Core.Table.FieldValues
{
    /// <summary>
    /// Derived class for Blob Table Field Values.
    /// </summary>
    public class BlobTableFieldValue : TableFieldValue
    {
        public string Value { get; private set; }

        public BlobTableFieldValue(ColumnDefinition columnDefinition) : base(columnDefinition)
        {
            this.Value = "0x0";
        }

        public override bool IsNull() => this.Value == null;

        public override string ToString() => this.Value;

        public override void SetValue(TableFieldValue value) => throw new NotImplementedException("");
    }
}
