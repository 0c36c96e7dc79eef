/*
 * Exposes CardValueManagement creation through ICardValueManagementFactory, returning a
 * security-checked manager whose type is derived from the given card type.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Interfaces.Management;

namespace Dalvovia.RalreRa.Core.Management
{
    public class CardValueManagementFactory : ICardValueManagementFactory
    {
        public ICardValueManagement Create(CardTypeElement cardTypeElement)
        {
            return CardValueManagement.Create(cardTypeElement);
        }
    }
}
