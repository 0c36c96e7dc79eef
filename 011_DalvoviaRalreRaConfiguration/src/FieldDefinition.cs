using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Configuration.Setup.LOV;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// A field as defined in the database, with the card types it may point to.
    /// </summary>
    public class FieldDefinition : IFieldDefinition
    {
        private readonly bool _isSystem;
        private readonly bool _isPublic;

        /// <summary>
        /// A field whose values come from the given list of values.
        /// </summary>
        public FieldDefinition(long id, string element, string name, string description, int min, int max, bool indexable, bool isSystem, bool isPublic, LOVDefinition lovDefinition)
            : this(id, element, name, description, FieldType.LOV, min, max, indexable, isSystem, isPublic)
        {
            this.LovDefinition = lovDefinition;
            this.LovId = lovDefinition.Id;
        }

        public FieldDefinition(long id, string element, string name, string description, FieldType type, int min, int max, bool indexable, bool isSystem, bool isPublic)
        {
            this.Id = id;
            this.Element = element;
            this.Name = name;
            this.Description = description;
            this.Type = type;
            this.Min = min;
            this.Max = max;
            this.Indexable = indexable;
            this._isSystem = isSystem;
            this._isPublic = isPublic;
            this.PossibleMembers = new FieldPossibleMembers();
        }

        public string Element { get; }
        public string Name { get; }
        public string Description { get; }
        public long Id { get; }
        public FieldType Type { get; }
        public int Min { get; }
        public int Max { get; }
        public bool Indexable { get; }
        public long LovId { get; }
        public LOVDefinition LovDefinition { get; }
        public FieldPossibleMembers PossibleMembers { get; }

        /// <summary>
        /// The table holding the values of this field.
        /// </summary>
        public string ValueTable
        {
            get { return GetValueTableName(this.Type); }
        }

        public int MaximumInStringValue
        {
            get { return ProjectConfiguration.Current.MaximumInStringValue; }
        }

        public int MaximumLongTextSegmentSize
        {
            get { return ProjectConfiguration.Current.MaximumLongTextSegmentSize; }
        }

        public bool IsSystem()
        {
            return _isSystem;
        }

        public bool IsPublic()
        {
            return _isPublic;
        }

        /// <summary>
        /// A field that may hold more than one value.
        /// </summary>
        public bool IsMultiValue()
        {
            return this.Max != 1;
        }

        /// <summary>
        /// A basic field is an indexable system field.
        /// </summary>
        public bool IsBasic()
        {
            return _isSystem && this.Indexable;
        }

        public bool IsMandatory()
        {
            return this.Min > 0;
        }

        public void AddPossibleMember(CardType cardType)
        {
            this.PossibleMembers.Add(cardType);
        }

        /// <summary>
        /// The value table of a field type. Long text is kept in segments in the string value table.
        /// </summary>
        public static string GetValueTableName(FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.Card:
                case FieldType.CardReference:
                    return "card_values";
                case FieldType.LOV:
                    return "domain_values";
                case FieldType.Text:
                case FieldType.LongText:
                    return "string_values";
                case FieldType.MLText:
                    return "ml_string_values";
                case FieldType.Number:
                    return "number_values";
                case FieldType.Date:
                    return "date_values";
                case FieldType.Document:
                    return "document_values";
                default:
                    throw new InvalidParameterException("fieldType", fieldType.ToString(), "No value table for the field type.");
            }
        }
    }
}
