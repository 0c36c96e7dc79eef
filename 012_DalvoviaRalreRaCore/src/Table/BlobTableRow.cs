/*
 * Represents a table row that holds one binary column and reads or writes that column as a stream
 * through the configured database command. The blob column and the row's identifier are each found
 * lazily on first access and cached in fields, so after a successful lookup neither the table
 * definition nor the row values are scanned again. CreateStream and SetStream both need these two
 * values. Each passes the table definition, the blob column, the identifier column and the
 * identifier's value to a new command obtained from ProjectConfiguration.Current.
 */
using System.IO;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Table {
    public class BlobTableRow : TableRow, IBlobTableRow {
        #region members
        /// <summary>
        /// Cached on the first read of BlobTableFieldValue; holds the first Blob column found in
        /// TableDefinition.
        /// </summary>
        private BlobTableFieldValue _blobTableFieldValue;
        /// <summary>
        /// Cached by InitializeIdentifier and null until Identifier is first read.
        /// </summary>
        private NumberTableFieldValue _identifier;
        #endregion

        #region properties
        /// <summary>
        /// Scans columns in definition order and keeps only the first Blob column. A table with no
        /// Blob column throws ObjectNotInitializedException on every access, because nothing is
        /// ever cached.
        /// </summary>
        internal BlobTableFieldValue BlobTableFieldValue {
            get {
                if (_blobTableFieldValue == null) {
                    foreach (ColumnDefinition column in TableDefinition) {
                        if (column.Type == ColumnType.Blob) {
                            _blobTableFieldValue = new BlobTableFieldValue(column);
                            break;
                        }
                    }
                    if (_blobTableFieldValue == null) {
                        throw new ObjectNotInitializedException("property", "BlobTableFieldValue");
                    }
                }
                return _blobTableFieldValue;
            }
        }
        /// <summary>
        /// Throws SystemFailureException, through InitializeIdentifier, when the row has no
        /// suitable key column.
        /// </summary>
        public NumberTableFieldValue Identifier {
            get {
                if (_identifier == null) {
                    InitializeIdentifier();
                }
                return _identifier;
            }
        }
        #endregion

        #region constructors
        public BlobTableRow(TableDefinition tableDefinition) : base(tableDefinition) {
        }
        #endregion

        #region IBlobTableRow methods
        public IDatabaseStream CreateStream() {
            // Each call builds a new database command; the identifier column and its value are
            // what tie the stream to this row.
            return ProjectConfiguration.Current.DatabaseConfiguration.GenerateDatabaseCommand().CreateStream(TableDefinition, BlobTableFieldValue.ColumnDefinition, Identifier.ColumnDefinition, Identifier.Value);
        }
        public void SetStream(Stream inStream) {
            ProjectConfiguration.Current.DatabaseConfiguration.GenerateDatabaseCommand().SetStream(TableDefinition, BlobTableFieldValue.ColumnDefinition, null, Identifier.ColumnDefinition, Identifier.Value, inStream);
        }
        #endregion

        #region private methods
        /// <summary>
        /// A PrimaryKey column is chosen first. Otherwise the first numeric UniqueKey column is
        /// used, and if there is neither, this throws.
        /// </summary>
        private void InitializeIdentifier() {
            TableFieldValue tableFieldValue = null;
            // The first match follows the iteration order of Values.Values.
            foreach (TableFieldValue curValue in Values.Values) {
                if (curValue.ColumnDefinition.KeyColumn == KeyColumn.PrimaryKey) {
                    tableFieldValue = curValue;
                    break;
                }
            }
            if (tableFieldValue == null) {
                foreach (TableFieldValue curValue in Values.Values) {
                    if (curValue.ColumnDefinition.KeyColumn == KeyColumn.UniqueKey && curValue.ColumnDefinition.Type == ColumnType.Number) {
                        tableFieldValue = curValue;
                        break;
                    }
                }
            }
            if (tableFieldValue == null) {
                throw new SystemFailureException("The BlobTableRow requires one identifier.");
            }
            // The cast assumes a PrimaryKey column holds a NumberTableFieldValue, and throws
            // otherwise.
            _identifier = (NumberTableFieldValue)tableFieldValue;
        }
        #endregion
    }
}
