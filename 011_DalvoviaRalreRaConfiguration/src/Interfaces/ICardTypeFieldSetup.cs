using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;

namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    /// <summary>
    /// Model for the CardTypeConfiguration.xml file
    /// </summary>
    public interface ICardTypeFieldSetup
    {
        /// <summary>
        /// Field and card type definitions both come from the card type configuration.
        /// </summary>
        FieldDefinitions FieldDefinitions { get;}
        CardTypeDefinitions CardTypeDefinitions { get;}
    }
}
