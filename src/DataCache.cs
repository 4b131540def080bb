/*
 * Wraps the shared HttpRuntime.Cache in static helpers keyed by string. The SetCache overloads
 * differ only in which expiration and dependency they pass to Cache.Insert, which replaces any
 * entry already stored under the same key. The shorter overloads fill in either a 60-minute
 * absolute expiry or no absolute expiry. Reads, existence checks and removals all go to that same
 * cache, so any code in the application domain sees and can evict the same entries.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Caching;

namespace Common
{
    // <summary>
    // 缓存操作类，使用HttpRuntime.Cache
    // </summary>
    public sealed class DataCache
    {
        /// <summary>
        ///     // 默认缓存过期时间为60分钟
        /// </summary>
        private const int DefaultExpireMinutes = 60;

        public DataCache()
        {
        }

        /// <summary>
        ///     // 获取数据缓存
        /// </summary>
        /// <param name="CacheKey">缓存Key</param>
        public static object GetCache(string CacheKey)
        {
            // The cache indexer yields null for a key that is absent or already expired, so
            // callers must null-check and cast the returned object themselves.
            return HttpRuntime.Cache[CacheKey];
        }

        /// <summary>
        ///     // 设置数据缓存，默认对象绝对过期为60分钟，不会滑动过期
        /// </summary>
        /// <param name="CacheKey">缓存Key</param>
        /// <param name="objObject">要缓存的数据</param>
        public static void SetCache(string CacheKey, object objObject)
        {
            //    // 调用重载方法设置缓存

            SetCache(CacheKey, objObject, DefaultExpireMinutes);
        }

        /// <summary>
        ///     // 设置数据缓存，对象过期时间由参数指定，不会滑动过期
        /// </summary>
        /// <param name="CacheKey">缓存Key</param>
        /// <param name="objObject">要缓存的数据</param>
        /// <param name="expireMinutes">过期时间</param>
        public static void SetCache(string CacheKey, object objObject, int expireMinutes)
        {
            // The expiry is an absolute local time fixed at insertion: expireMinutes 60 at 10:00
            // means the entry is gone at 11:00 however often it is read; zero or a negative value
            // puts the expiry at or before the insertion moment.
            HttpRuntime.Cache.Insert(CacheKey, objObject, null, DateTime.Now.AddMinutes(expireMinutes),
                Cache.NoSlidingExpiration);
        }

        /// <summary>
        ///     // 设置数据缓存，默认对象过期时间为60分钟，指定文件依赖关系，只要文件被修改则对象失效
        /// </summary>
        /// <param name="CacheKey">缓存Key</param>
        /// <param name="objObject">要缓存的数据</param>
        /// <param name="objDependency">依赖的缓存对象列表</param>
        public static void SetCache(string CacheKey, object objObject, CacheDependency objDependency)
        {
            // Besides the 60-minute absolute limit, the entry is also evicted when the given
            // dependency reports a change; passing null leaves only the time limit, as the other
            // overloads do.
            HttpRuntime.Cache.Insert(CacheKey, objObject, objDependency, DateTime.Now.AddMinutes(DefaultExpireMinutes),
                Cache.NoSlidingExpiration);
        }

        /// <summary>
        ///     // 设置数据缓存
        /// </summary>
        /// <param name="CacheKey">缓存Key</param>
        /// <param name="objObject">要缓存的数据</param>
        /// <param name="objDependency">依赖的缓存对象列表</param>
        /// <param name="AbsoluteExpiration">绝对过期时间</param>
        /// <param name="SlidingExpiration">滑动过期时间</param>
        public static void SetCache(string CacheKey, object objObject, CacheDependency objDependency,
            DateTime AbsoluteExpiration, TimeSpan SlidingExpiration)
        {
            // Both limits are passed straight through; the other overloads use
            // Cache.NoAbsoluteExpiration or Cache.NoSlidingExpiration for the limit they don't
            // want, and Cache.Insert rejects a call that sets both.
            HttpRuntime.Cache.Insert(CacheKey, objObject, objDependency, AbsoluteExpiration, SlidingExpiration);
        }

        /// <summary>
        ///     // 设置数据缓存，默认对象为永不过期，只根据滑动过期确定是否过期，
        ///     // 即对象有效期的计算方式是“当前时间-最后访问时间<=滑动过期间隔”
        /// </summary>
        /// <param name="CacheKey">缓存Key</param>
        /// <param name="objObject">要缓存的数据</param>
        /// <param name="SlidingExpiration">滑动过期时间</param>
        public static void SetCache(string CacheKey, object objObject, TimeSpan SlidingExpiration)
        {
            // Example: with a 10-minute window, an entry read every 5 minutes keeps being renewed,
            // while one left untouched for more than 10 minutes is dropped.
            HttpRuntime.Cache.Insert(CacheKey, objObject, null, Cache.NoAbsoluteExpiration, SlidingExpiration);
        }

        /// <summary>
        ///     // 设置数据缓存，对象的过期时间由参数指定，不会滑动过期
        /// </summary>
        /// <param name="CacheKey">缓存Key</param>
        /// <param name="objObject">要缓存的数据</param>
        /// <param name="AbsoluteExpiration">绝对过期时间</param>
        public static void SetCache(string CacheKey, object objObject, DateTime AbsoluteExpiration)
        {
            HttpRuntime.Cache.Insert(CacheKey, objObject, null, AbsoluteExpiration, Cache.NoSlidingExpiration);
        }

        /// <summary>
        ///     // 移除指定数据缓存
        /// </summary>
        /// <param name="CacheKey">缓存Key</param>
        public static void RemoveCache(string CacheKey)
        {
            var _cache = HttpRuntime.Cache;

            // Removing a key that is not present does nothing, so this check only skips the Remove
            // call for missing or expired entries.
            if (_cache[CacheKey] != null)
            {
                _cache.Remove(CacheKey);
            }
        }

        /// <summary>
        ///     // 是否存在KEY
        /// </summary>
        /// <param name="CacheKey"></param>
        /// <returns></returns>
        public static bool KeyExists(string CacheKey)
        {
            // Reports a key as present only while its entry is live; an expired entry reads as
            // null and so counts as missing.
            return !(GetCache(CacheKey) is null);
        }

        /// <summary>
        ///     // 清除所有数据缓存
        /// </summary>
        public static void RemoveAllCache()
        {
            var _cache = HttpRuntime.Cache;
            // Keys are copied into a list first so that no entry is removed while this enumerator
            // is still walking the cache.
            var CacheEnum = _cache.GetEnumerator();
            var al = new ArrayList();

            while (CacheEnum.MoveNext())
            {
                al.Add(CacheEnum.Key);
            }

            foreach (var key in al)
            {
                // The cast relies on cache keys being strings, which is the only key type
                // HttpRuntime.Cache takes.
                _cache.Remove((string)key);
            }
        }
    }
}
