/*
 * Collects the subset of a card type's field definitions, selected by element and taken from the
 * owning full definition.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;

using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup
{
    /// <summary>
    /// MinimalFields is the minimal set of field-definitions to create a new logical object.
    /// </summary>
    public class MinimalFields : FieldDefinitions
    {
        private readonly CardTypeFullDefinition _cardTypeFullDefinition;

        internal MinimalFields(CardTypeFullDefinition cardTypeFullDefinition)
        {
            this._cardTypeFullDefinition = cardTypeFullDefinition;
        }
        
        internal void Add(string fieldElement)
        {
            // An element with no definition in the owner is skipped silently, so Add("X") for an
            // unknown X leaves the set unchanged.
            if (this._cardTypeFullDefinition.Definitions.TryGetValue(fieldElement, out IFieldDefinition fieldDefinition))
            {
                base.Add(fieldDefinition);
            }            
        }
    }
}
