/*
 * Describes one column of a table definition: its name, type, length, key role, nullability and
 * optional links to a sequence, a type tag or a list id. The constructors chain to a base form,
 * with one exception: the sequence form sets every field itself and marks the column as a
 * non-nullable primary key that has a default. IsMandatory combines nullability with that default
 * flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Dalvovia.RalreRa.Configuration.Setup.Table
{
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [SuppressMessage("ReSharper", "ConvertConstructorToMemberInitializers")]
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    public class ColumnDefinition
    {
        /// <summary>
        /// Set only by the constructors, and read only by IsMandatory.
        /// </summary>
        private readonly bool _defaultValue;

        public string Name { get; }

        public string Description { get; }

        public ColumnType Type { get; }

        public bool Nullable { get; }

        public long Length { get; }

        /// <summary>
        /// Valid only for NUMBER columns, where the length is returned as a byte: Length 10 gives
        /// Size 10.
        /// </summary>
        public byte Size
        {
            get
            {
                if ( Type != ColumnType.Number )
                    throw new NotImplementedException(
                        "The property 'Size' is only supported for columns of type 'NUMBER'");
                return (byte)Length;
            }
        }

        public byte Scale
        {
            get
            {
                if ( Type != ColumnType.Number )
                    throw new NotImplementedException(
                        "The property 'Scale' is only supported for columns of type 'NUMBER'");
                // NUMBER columns always report a scale of 0.
                return 0;
            }
        }

        public TableDefinition TableDefinition { get; }

        public KeyColumn KeyColumn { get; }

        public string Sequence { get; }

        /// <summary>
        /// Null unless the constructor that takes an ISHType was used. The same holds for
        /// CardValueType.
        /// </summary>
        public ISHType? IshType { get; }

        public CardValueType? CardValueType { get; }

        /// <summary>
        /// Null unless the constructor that takes a list id was used.
        /// </summary>
        public string ReferenceLovId { get; }

        public ColumnDefinition(TableDefinition tableDefinition, string name, string description, ColumnType type, long length, KeyColumn keyColumn, bool nullable, bool defaultValue = false)
        {
            TableDefinition = tableDefinition;
            Name = name;
            Description = description;
            Type = type;
            Length = length;
            KeyColumn = keyColumn;
            Nullable = nullable;
            _defaultValue = defaultValue;
            // The base form never has a sequence, so Sequence is an empty string rather than null.
            Sequence = string.Empty;
        }

        /// <summary>
        /// A plain column: no key role, not nullable and without a default value.
        /// </summary>
        public ColumnDefinition(TableDefinition tableDefinition, string name, string description, ColumnType type, long length)
            : this(tableDefinition, name, description, type, length, KeyColumn.None, false)
        {
        }

        /// <summary>
        /// A sequence-fed primary key. Because it has a default, IsMandatory returns false for it.
        /// </summary>
        public ColumnDefinition(TableDefinition tableDefinition, string name, string description, ColumnType type, long length, string sequence)
        {
            TableDefinition = tableDefinition;
            Name = name;
            Description = description;
            Type = type;
            Length = length;
            KeyColumn = KeyColumn.PrimaryKey;
            Nullable = false;
            _defaultValue = true;
            Sequence = sequence;
        }

        public ColumnDefinition(TableDefinition tableDefinition, string name, string description, ColumnType type, long length, ISHType ishType, KeyColumn keyColumn, bool nullable, CardValueType cardValueType=Dalvovia.RalreRa.Configuration.CardValueType.Other, bool defaultValue=false)
            : this(tableDefinition, name, description, type, length, keyColumn, nullable, defaultValue)
        {
            IshType = ishType;
            // When no card value type is passed, it defaults to Other rather than staying null.
            CardValueType = cardValueType;
        }

        public ColumnDefinition(TableDefinition tableDefinition, string name, string description, ColumnType type, long length, string referenceLovId, KeyColumn keyColumn, bool nullable, bool defaultValue = false)
            : this(tableDefinition, name, description, type, length, keyColumn, nullable, defaultValue)
        {
            ReferenceLovId = referenceLovId;
        }

        /// <summary>
        /// A column is mandatory only when it is neither nullable nor defaulted. The plain
        /// five-argument constructor gives mandatory; the sequence constructor gives not mandatory.
        /// </summary>
        public bool IsMandatory()
        {
            if (Nullable)
                return false;
            if (_defaultValue)
                return false;
            return true;
        }
    }
}
