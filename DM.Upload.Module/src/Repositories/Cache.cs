/*
 * Caches one value per key for a fixed time and fills missing or expired entries through a factory
 * the caller supplies. Get reads without locking. On a miss, UpdateCache takes one lock shared by
 * every key, checks the entry again, and only then calls the factory, so threads that miss the
 * same key together run the factory once. Each entry holds its value with an absolute expiry time
 * taken from DateTime.Now.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace DM.Upload.Module.Repositories
{
    public class Cache<TK, TV>
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly int _expiryMillis;
        /// <summary>
        /// Each value is paired with the time it expires, and an expired entry stays here until its
        /// key is filled again.
        /// </summary>
        private readonly IDictionary<TK, (TV, DateTime)> _cache = new ConcurrentDictionary<TK, (TV, DateTime)>();
        private readonly object _cacheUpdateLock = new object();

        public Cache()
        {
            _expiryMillis = 5000;
        }

        public Cache(int expiryMillis)
        {
            _expiryMillis = expiryMillis;
        }

        public TV Get(TK key, Func<TK, TV> valueFactory)
        {
            TV value;
            // The first read happens outside the lock; the ConcurrentDictionary keeps it safe beside a
            // write in UpdateCache.
            return TryGetUnexpiredValue(key, out value) ? value : UpdateCache(key, valueFactory);
        }

        private TV UpdateCache(TK key, Func<TK, TV> valueFactory)
        {
            lock (_cacheUpdateLock)
            {
                TV newVal;
                // Checked again under the lock because another thread may have filled this key
                // while this one waited, and its value is then returned without calling the
                // factory.
                if (TryGetUnexpiredValue(key, out newVal))
                    return newVal;

                Log.DebugFormat("Updating cache for expired value [{0}]", key);

                // If the factory throws, the lock is released and nothing is stored, so the next
                // Get for this key tries again.
                var val = valueFactory(key);
                _cache[key] = (val, ExpectedExpiry());

                Log.DebugFormat("Calculated new value after expiration: {0}", val);

                return val;
            }
        }

        private bool TryGetUnexpiredValue(TK key, out TV value)
        {
            (TV, DateTime) valueEntry;
            // The comparison is strict: with the default 5000 ms, an entry stored at time t is
            // served only until just before t plus 5 seconds.
            if (_cache.TryGetValue(key, out valueEntry) && DateTime.Now < valueEntry.Item2)
            {
                Log.DebugFormat("Retrieved non-expired value: {0}", valueEntry.Item1);
                value = valueEntry.Item1;
                return true;
            }
            value = default(TV);
            return false;
        }

        private DateTime ExpectedExpiry()
        {
            return DateTime.Now.AddMilliseconds(_expiryMillis);
        }
    }
}
