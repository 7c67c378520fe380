/*
 * Hides the base indexer so that reading a missing key returns default(TValue), such as 0 or null,
 * instead of throwing. Writing still adds or replaces the entry.
 */
using System.Collections.Generic;

namespace SYSALIN
{
    /// <summary>
    /// 字典：取不存在的键时返回默认值
    /// </summary>
    public class Dict<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public new TValue this[TKey key]
        {
            get
            {
                TValue v;
                TryGetValue(key, out v);
                return v;
            }
            set { base[key] = value; }
        }
    }
}
