/*
 * Extends a card type definition with a cascade-delete flag and a MinimalFields set that looks up
 * its fields in this definition.
 */
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup
{
    /// <summary>
    /// CardTypeFullDefinition is the full base class
    /// </summary>
    internal class CardTypeFullDefinition : CardTypeDefinition
    {
        internal bool CascadeDeleteReferences { get; }
        internal MinimalFields MinimalFields { get; }

        internal CardTypeFullDefinition(
            long cardTypeId,
            string cardTypeElement,
            bool cascadeDeleteReferences) : base(cardTypeId, cardTypeElement)
        {
            // MinimalFields only keeps this reference and starts out empty.
            this.MinimalFields = new MinimalFields(this);
            this.CascadeDeleteReferences = cascadeDeleteReferences;
        }
    }
}
