/*
 * Base for typed column values: each value knows its column definition and carries a status. The
 * status starts Valid, becomes Updated when a subclass's SetValue changes the value, and returns
 * to Valid through Commit. XmlValue lets a caller set text that replaces ToString for XML output.
 */
using Dalvovia.RalreRa.Configuration.Setup.Table;

namespace Dalvovia.RalreRa.Core.Table.FieldValues
{
    /// <summary>
    /// Generic class for Table Field Values
    /// </summary>
    public abstract class TableFieldValue
    {
        private ColumnDefinition _columnDefinition;
        private TableFieldValueStatus _status;
        private string _xmlValue;

        public abstract string ToString();

        public abstract void SetValue(TableFieldValue value);

        public abstract bool IsNull();

        public TableDefinition TableDefinition => this._columnDefinition.TableDefinition;

        public ColumnDefinition ColumnDefinition => this._columnDefinition;

        public TableFieldValueStatus Status
        {
            get => _status;
            protected set => this._status = value;
        }

        public string XmlValue
        {
            get
            {
                // Without an explicit XmlValue the current ToString result is used, so assigning
                // null restores that fallback.
                if (this._xmlValue == null)
                    return ToString();
                return this._xmlValue;
            }
            set => this._xmlValue = value;
        }

        public TableFieldValue(ColumnDefinition columnDefinition)
        {
            this._columnDefinition = columnDefinition;
            this._status = TableFieldValueStatus.Valid;
        }

        internal void Commit()
        {
            // Only Updated goes back to Valid; any other status is left as it is.
            if (this._status != TableFieldValueStatus.Updated)
                return;
            this._status = TableFieldValueStatus.Valid;
        }

        public string ToXmlString() => this.XmlValue;
    }
}
