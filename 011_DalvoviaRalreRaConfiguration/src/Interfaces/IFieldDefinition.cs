using System;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Configuration.Setup.LOV;

namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    /// <summary>
    /// Model of the Dalvoviafieldsconfig.xml into which all the CardTypeConfiguration+TableConfiguration.xml data is blended into
    /// </summary>
    public interface IFieldDefinition
    {
        // Element(),Name(),Description(),Id(),ValueTable()
        string Element { get; }
        /// <summary>
        /// Descriptive members of a field; the element is the key used in lookups.
        /// </summary>
        string Name { get; }
        string Description { get; }
        long Id { get; }
        FieldType Type { get; }
        /// <summary>
        /// Min and max bound how many values the field may hold.
        /// </summary>
        int Min { get; }
        int Max { get; }

        /// <summary>
        /// For multi-value fields the value can be on 'DLVCARD' or 'VALUE' table
        /// This property clarifies it as long as the field is not a multi-value field
        /// </summary>
        string ValueTable { get; }
        /// <summary>
        /// For multi-value fields the value can be on 'DLVCARD' or 'VALUE' table
        /// This property doesn't reveal the 'DLVCARD' but both can be indexed as search/sort fields
        /// </summary>
        bool Indexable { get; }

        // IsSystem(),IsMultiValue(),IsBasic(),IsPublic() and IsMandatory()
        bool IsSystem();
        bool IsMultiValue();
        bool IsBasic();
        bool IsPublic();
        bool IsMandatory();
        /// <summary>
        /// Records that a card type may hold this field, which fills the possible members.
        /// </summary>
        void AddPossibleMember(CardType cardType);

        // LovId()
        long LovId { get; }
        /// <summary>
        /// Only set for fields whose values come from a list of values.
        /// </summary>
        LOVDefinition LovDefinition { get; }
        FieldPossibleMembers PossibleMembers { get; }

        /// <summary>
        /// The size limits are passed on here so that field values are checked against the project
        /// wide limits.
        /// </summary>
        int MaximumInStringValue { get; }
        int MaximumLongTextSegmentSize { get; }
    }
}
