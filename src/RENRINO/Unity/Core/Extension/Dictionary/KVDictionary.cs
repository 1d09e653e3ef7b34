/*
 * Keeps a key-to-value dictionary and a value-to-key-set index side by side so lookups work both
 * ways. One key maps to one value, while one value can be shared by many keys. Every write path
 * (Add, TryAdd, the indexer setter, ForceAdd and both Remove forms) updates Dic and then
 * VToKeySet. A value's key set is dropped once it empties, so VToKeySet only holds values that
 * still have a key. Clear empties both maps together.
 */
using System.Collections.Generic;
using System.Linq;

namespace RENRINO.Unity.Core.Extension.Dictionary
{
    /// <summary>
    /// 双向字典
    /// </summary>
    public class KVDictionary<TKey, TValue>
    {
        /// <summary>
        /// KeyToValue字典
        /// </summary>
        private Dictionary<TKey, TValue> Dic { get; } = new Dictionary<TKey, TValue>();

        /// <summary>
        /// ValueToKey字典
        /// </summary>
        private Dictionary<TValue, HashSet<TKey>> VToKeySet { get; } = new Dictionary<TValue, HashSet<TKey>>();

        /// <summary>
        /// Keys and Values are live views of Dic, so they show later changes. Values lists a shared
        /// value once for each key that holds it.
        /// </summary>
        public Dictionary<TKey, TValue>.KeyCollection Keys => Dic.Keys;

        public Dictionary<TKey, TValue>.ValueCollection Values => Dic.Values;

        /// <summary>
        /// 通过Key设置Value(注意只能修改Value)
        /// </summary>
        /// <param name="key">键</param>
        /// <value>值</value>
        public TValue this[TKey key]
        {
            get => Dic[key];
            // The key must already exist: reading Dic[key] first throws KeyNotFoundException for a
            // new key before either map is touched, so use Add or ForceAdd to insert. Setting the
            // same value again, e.g. key a already at 1 set to 1, takes a out of the set of 1,
            // drops that set, then recreates it with a, leaving both maps as before.
            set
            {
                //取出原值并移除原值对应的key
                TValue originalValue = Dic[key];
                Dic[key] = value;
                // A value left with no key is dropped, so TryGetKeys then returns false.
                RemoveKeyOfValue(key, originalValue);
                //添加对应新值和key
                if (!VToKeySet.ContainsKey(value))
                {
                    VToKeySet.Add(value, new HashSet<TKey>());
                }

                // HashSet ignores a repeated key, so a key appears at most once in a value's set.
                VToKeySet[value].Add(key);
            }
        }

        /// <summary>
        /// 添加键值对
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        public void Add(TKey key, TValue value)
        {
            // Dic.Add throws on a duplicate key before the index is touched, so the two maps stay
            // in step.
            Dic.Add(key, value);
            if (!VToKeySet.ContainsKey(value))
            {
                VToKeySet.Add(value, new HashSet<TKey>());
            }

            VToKeySet[value].Add(key);
        }

        /// <summary>
        /// 尝试添加键值对（如果key存在则返回false）
        /// </summary>
        public bool TryAdd(TKey key, TValue value)
        {
            // Only a newly added key is recorded in the index. For an existing key nothing changes
            // and false is returned.
            bool bSucceeded = Dic.TryAdd(key, value);
            if (bSucceeded)
            {
                if (!VToKeySet.ContainsKey(value))
                {
                    VToKeySet.Add(value, new HashSet<TKey>());
                }

                VToKeySet[value].Add(key);
            }

            return bSucceeded;
        }

        /// <summary>
        /// 强制添加或修改键值对（如果key存在则修改）
        /// </summary>
        public void ForceAdd(TKey key, TValue value)
        {
            if (!TryAdd(key, value))
            {
                // The key already exists here, so the indexer moves it from its old value's set to
                // the new value's set.
                this[key] = value;
            }
        }

        /// <summary>
        /// 尝试通过Key获取Value
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        public bool TryGetValue(TKey key, out TValue value)
        {
            bool bSucceeded = Dic.TryGetValue(key, out value);
            return bSucceeded;
        }

        /// <summary>
        /// 尝试通过Value获取所有Key
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="keys">键列表</param>
        public bool TryGetKeys(TValue value, out TKey[] keys)
        {
            if (VToKeySet.TryGetValue(value, out HashSet<TKey> set))
            {
                // ToArray copies the set, so later changes to the map do not alter the returned
                // array. Its order is HashSet order, not insertion order.
                keys = set.ToArray();
                return true;
            }
            else
            {
                keys = null;
                return false;
            }
        }

        /// <summary>
        /// 通过Key移除键值对
        /// </summary>
        public bool Remove(TKey key)
        {
            return Remove(key, out _);
        }

        /// <summary>
        /// 通过Value移除键值对
        /// </summary>
        public bool Remove(TValue value)
        {
            // Removes every key that holds the value, not just one.
            return Remove(value, out _);
        }

        /// <summary>
        /// 通过Key移除键值对
        /// </summary>
        public bool Remove(TKey key, out TValue value)
        {
            bool bSucceeded = Dic.Remove(key, out value);
            if (bSucceeded)
            {
                // On success value holds what Dic stored for key, which is exactly the set the key
                // sits in.
                RemoveKeyOfValue(key, value);
            }

            return bSucceeded;
        }

        /// <summary>
        /// Expects value to be present in VToKeySet, since indexing a missing value throws. The set
        /// is removed only when this call emptied it: with keys {a,b} for value 1, removing a
        /// leaves {b}, and removing b then drops value 1.
        /// </summary>
        private void RemoveKeyOfValue(TKey key, TValue value)
        {
            if (VToKeySet[value].Remove(key) && VToKeySet[value].Count == 0)
            {
                VToKeySet.Remove(value);
            }
        }

        /// <summary>
        /// 通过Value移除键值对
        /// </summary>
        public bool Remove(TValue value, out TKey[] keys)
        {
            // The set leaves the index first, then each of its keys is removed from Dic. For
            // example, value 1 with keys a and b removes both pairs and returns [a,b].
            if (VToKeySet.Remove(value, out HashSet<TKey> set))
            {
                keys = set.ToArray();
                foreach (TKey key in keys)
                {
                    Dic.Remove(key);
                }
                return true;
            }
            else
            {
                keys = null;
                return false;
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            Dic.Clear();
            VToKeySet.Clear();
        }

        /// <summary>
        /// 获取是否包含Key
        /// </summary>
        /// <param name="key">键</param>
        public bool ContainsKey(TKey key)
        {
            return Dic.ContainsKey(key);
        }

        /// <summary>
        /// 获取是否包含Value
        /// </summary>
        /// <param name="value">值</param>
        public bool ContainsValue(TValue value)
        {
            // Scans Dic's values one by one, so the cost grows with the count, unlike a lookup in
            // VToKeySet.
            return Dic.ContainsValue(value);
        }

        /// <summary>
        /// 获取枚举器
        /// </summary>
        public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
        {
            // Returns Dic's struct enumerator, which lets foreach walk the pairs without this
            // class implementing IEnumerable.
            return Dic.GetEnumerator();
        }
    }
}
