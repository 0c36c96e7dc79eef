using System;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Core
{
    public class RepositoryCache
    {
        public RepositoryCache()
        {
            Lovs = new LOVCache();
            CardValues = new CardValueCache();
            ConfigurationCard = null;
            LastCacheRefresh = DateTime.UtcNow;
        }
        /// <summary>
        /// Should contain all LOVValues indexed language, element and id.
        /// </summary>
        internal LOVCache Lovs { get; }
        /// <summary>
        /// Should contain all CardValues indexed language, card id and value type.
        /// </summary>
        internal CardValueCache CardValues { get; }
        /// <summary>Repository Configuration LevelCard readonly</summary>
        public LevelCard ConfigurationCard { get; set; }

        internal DateTime LastCacheRefresh { get; private set; }

        /// <summary>
        /// Centralized Refresh to clear all caches
        /// </summary>
        public void Refresh()
        {
            Lovs.Clear();
            CardValues.Clear();
            // leaving it to the caller to reload it
            ConfigurationCard = null;
            LastCacheRefresh = DateTime.UtcNow;
        }
        
    }
}
