/*
 * Wraps an in-memory cache whose entries expire after an hour without access, with room for at
 * most 100 entries. Values are stored and read by string key, null values are never stored, and
 * Clear swaps in a fresh empty cache.
 */
using System;
using Microsoft.Extensions.Caching.Memory;

namespace WelnoVo.Common.Helpers
{
    public class MemoryCacheGuy
    {
        private IMemoryCache _cache;
        private MemoryCacheEntryOptions _options;

        public MemoryCacheGuy()
        {
            ConfiguCache();
        }

        /// <summary>
        /// Runs from the constructor and from Clear; each call discards the previous cache and
        /// builds a new empty one.
        /// </summary>
        private void ConfiguCache(MemoryCacheOptions options = null)
        {
            this._options = new MemoryCacheEntryOptions();
            // Every entry counts as size 1, so with SizeLimit 100 the cache holds up to 100
            // entries.
            this._options
                        .SetSlidingExpiration(new TimeSpan(hours: 1, minutes: 0, seconds: 0))
                        .SetSize(1);

            // Expired entries are swept on a one-hour scan, or removed earlier when accessed.
            this._cache = new MemoryCache(options ?? new MemoryCacheOptions
            {
                SizeLimit = 100,
                ExpirationScanFrequency = new TimeSpan(
                                                        hours: 1,
                                                        minutes: 0,
                                                        seconds: 0)
            });
        }

        public T GetValue<T>(string key)
        {
            // A missing key yields default(T), which is null for reference types.
            if (this._cache.TryGetValue(key, out T result))
            {
                return result;
            }

            return default(T);
        }

        public void UpdateCache<T>(T objectToCache, string key)
        {
            // Skipping nulls means a default result from GetValue signals a missing entry rather
            // than a cached null.
            if (objectToCache == null)
                return;

            try
            {
                this._cache.Set(key, objectToCache, this._options);
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so callers continue without the value being
                // cached.
                App.LogError(e, $"Something went wrong setting the cache ({objectToCache.GetType()}) with key: {key}\n\nCheck error logs for details.", true);
            }
        }

        public void Clear()
        {
            ConfiguCache();
        }

        public void RemoveCachedItem(string key)
        {
            _cache.Remove(key);
        }
    }
}
