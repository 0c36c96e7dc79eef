/*
 * Caches CardValue objects keyed by Id through GenericCache; Add returns whatever CacheDictionary
 * holds under that Id afterwards, and TryGetValue scans every cached value for the first with a
 * matching Element.
 */
using System.ComponentModel.Composition;
using System.ServiceModel;

namespace Dalvovia.RalreRa.Configuration
{
  public class CardValueCache : GenericCache<CardValue>
  {
    public CardValueCache()
    {
    }
    public CardValue Add(CardValue cardValue)
    {
      Add(cardValue.Id, cardValue);
      return CacheDictionary[cardValue.Id];
    }
    public bool TryGetValue(string element, out CardValue cardValue)
    {
      cardValue = null;
      foreach (CardValue value in CacheDictionary.Values)
      {
        if (value.Element == element)
        {
          cardValue = value;
          return true;
        }
      }
      return false;
    }
  }
}
