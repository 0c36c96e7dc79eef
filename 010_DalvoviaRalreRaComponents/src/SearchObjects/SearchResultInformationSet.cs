using System.Collections.Generic;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.SearchObjects
{    /// <summary>
     /// Because any dalvovia solr lucene search brings back cards case insensitive, we need on result level to decide if we bring the back case sensitive
     /// </summary>
    internal class SearchResultInformationSet : InformationSet
    {
        /// <summary>
        /// Maps a language card id to its entry, so invalid card ids can be mapped back to entries.
        /// </summary>
        private Dictionary<long, SearchResultEntry> _entries;

        /// <summary>
        /// Entries from solr lucene not matching the information set afterwards
        /// </summary>
        public List<SearchResultEntry> InvalidEntries
        {
            // A new list is built on every read, so it is best read once and reused.
            get
            {
                var list = new List<SearchResultEntry>();
                foreach (long invalidId in base.InvalidLevelCards.GetCardIds())
                {
                    // The indexer throws when the base set reports an id that was never added
                    // here.
                    list.Add(_entries[invalidId]);
                }
                return list;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SearchResultInformationSet()
        {
            _entries = new Dictionary<long, SearchResultEntry>();
        }

        /// <summary>
        /// Contains returns true of al least one card in scope has the same id as the supplied languageCardId
        /// </summary>
        /// <param name="languageCardId"></param>
        /// <returns></returns>
        public bool Contains(long languageCardId)
        {
            return _entries.ContainsKey(languageCardId);
        }

        /// <summary>
        /// Add adds LanguageCard from supplied SearchResultEntry, any different id has been removed upfront instead of sent to the server
        /// </summary>
        /// <param name="searchResultEntry"></param>
        public void Add(SearchResultEntry searchResultEntry)
        {
            // The card is added to the base set first. A duplicate id throws in the dictionary Add
            // after the base set already holds the card, which is why callers check Contains
            // first.
            base.Add(searchResultEntry.LanguageCard);
            _entries.Add(searchResultEntry.LanguageCardId, searchResultEntry);
        }
    }
}
