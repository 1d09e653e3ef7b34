/*
 * Maps a pair of keys to one value by nesting a dictionary under each first key. The inner
 * dictionary is created on the first Add or TryAdd for that key. Remove drops an inner dictionary
 * once it empties, and lookups stop at the outer level when the first key is missing. Dictionary
 * is a public field, so callers can also change it directly.
 */
using System.Collections.Generic;

namespace RENRINO.Unity.Core.Extension.Dictionary
{
    public class MultiDictionary<TKey1, TKey2, TValue>
    {
        public Dictionary<TKey1, Dictionary<TKey2, TValue>> Dictionary = new Dictionary<TKey1, Dictionary<TKey2, TValue>>();

        public bool TryGetValue(TKey1 key1, TKey2 key2, out TValue value)
        {
            // Set first so value is defined even when key1 is missing.
            value = default;
            if (!Dictionary.TryGetValue(key1, out Dictionary<TKey2, TValue> temp))
            {
                return false;
            }

            return temp.TryGetValue(key2, out value);
        }

        public bool TryAdd(TKey1 key1, TKey2 key2, TValue value)
        {
            if (!Dictionary.TryGetValue(key1, out Dictionary<TKey2, TValue> temp))
            {
                temp = new Dictionary<TKey2, TValue>();
                Dictionary.Add(key1, temp);
            }

            // Fails only when key2 already exists under key1. A freshly made inner dictionary
            // always accepts it.
            return temp.TryAdd(key2, value);
        }

        public void Add(TKey1 key1, TKey2 key2, TValue value)
        {
            if (!Dictionary.TryGetValue(key1, out Dictionary<TKey2, TValue> temp))
            {
                temp = new Dictionary<TKey2, TValue>();
                Dictionary.Add(key1, temp);
            }

            // Throws on a duplicate (key1, key2) pair. The inner dictionary for key1 remains in
            // place afterwards.
            temp.Add(key2, value);
        }

        public bool Remove(TKey1 key1, TKey2 key2)
        {
            // temp is null when key1 is missing, because the out parameter gets its default.
            Dictionary.TryGetValue(key1, out Dictionary<TKey2, TValue> temp);
            if (temp == null || !temp.Remove(key2))
            {
                return false;
            }

            // Removing the emptied inner dictionary stops key1 from lingering with no second keys.
            if (temp.Count == 0)
            {
                Dictionary.Remove(key1);
            }

            return true;
        }

        public bool ContainKey(TKey1 key1, TKey2 key2)
        {
            if (!Dictionary.TryGetValue(key1, out Dictionary<TKey2, TValue> temp))
            {
                return false;
            }

            return temp.ContainsKey(key2);
        }

        public bool ContainValue(TKey1 key1, TKey2 key2, TValue value)
        {
            if (!Dictionary.TryGetValue(key1, out Dictionary<TKey2, TValue> temp))
            {
                return false;
            }

            if (!temp.ContainsKey(key2))
            {
                return false;
            }

            // The default comparer uses the value type's own equality and handles null values
            // without throwing.
            return EqualityComparer<TValue>.Default.Equals(temp[key2], value);
        }
    }
}
