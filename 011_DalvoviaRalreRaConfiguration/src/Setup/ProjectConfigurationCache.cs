/*
 * Keeps setup values in one in-memory cache, keyed by setup name, so they can be looked up by name
 * and shared. Lookups can go straight to the cache, while storing goes through a lock so that the
 * first value stored under a name wins until it expires.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Caching.Memory;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.RalreRa.Configuration.Setup
{
    internal class ProjectConfigurationCache
    {
        private readonly object _lockMemoryCache = new object();
        /// <summary>
        /// Each instance owns its own cache, so values are shared only among callers that use the
        /// same instance.
        /// </summary>
        private readonly IMemoryCache _memoryCache = new Microsoft.Extensions.Caching.Memory.MemoryCache(new MemoryCacheOptions());

        public ProjectConfigurationCache() {}

        public bool TryGetValue(string setupName, out object setupValue)
        {
            // Not locked, so a reader may miss a value that another thread is storing at that
            // moment.
            return _memoryCache.TryGetValue(setupName, out setupValue);
        }

        public object GetOrSetValue(string setupName, object setupValue, TimeSpan memoryCacheAbsoluteExpiration)
        {
            // The check and the store form one locked step, so two callers racing on the same name
            // both get the first value stored.
            lock (_lockMemoryCache)
            {
                if (_memoryCache.TryGetValue(setupName, out object result))
                {
                    return result;
                }
                // The TimeSpan counts from now as an absolute expiry, so an entry is dropped after
                // that time whether or not it is read.
                _memoryCache.Set(setupName, setupValue, memoryCacheAbsoluteExpiration);
                return setupValue;
            }
        }
    }
}
