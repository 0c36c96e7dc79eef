using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FieldValueObjects;

namespace Dalvovia.RalreRa.Core.Interfaces.Management
{
    /// <summary>
    /// Looks up the id, label, element and type of a card, by card id or by element.
    /// </summary>
    public interface ICardValueManagement
    {
        /// <summary>
        /// Provide the basic information of a card, including id, label, element and type
        /// </summary>
        /// <param name="cardId">the id of the card</param>
        /// <param name="supportNewCard">allow the function to return information for the new card which is not saved yet</param>
        CardValue GetCardValue(long cardId, bool supportNewCard = false);
        /// <summary>
        /// Provide the basic information of a card, including id, label, element and type
        /// </summary>
        /// <param name="element">the element of the card</param>
        CardValue GetCardValue(string element);
    }

    /// <summary>
    /// Builds a lookup for one card type element, so each lookup is tied to a single card type.
    /// </summary>
    public interface ICardValueManagementFactory
    {
        ICardValueManagement Create(CardTypeElement cardTypeElement);
    }
}
