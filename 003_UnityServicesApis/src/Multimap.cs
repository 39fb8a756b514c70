using System.Collections;
using System.Collections.Generic;

namespace Unity.Services.Apis
{
    /// <summary>
    /// Ordered map from a key to one or more values, used for query parameters: a "multi" list
    /// parameter becomes one key with several values. Keys keep the order of their first Add.
    /// </summary>
    public class Multimap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, IList<TValue>>>
    {
        readonly List<TKey> m_Keys = new List<TKey>();
        readonly Dictionary<TKey, List<TValue>> m_Values = new Dictionary<TKey, List<TValue>>();

        /// <summary>Number of distinct keys.</summary>
        public int Count => m_Keys.Count;

        /// <summary>Appends one value to <paramref name="key"/>.</summary>
        public void Add(TKey key, TValue value)
        {
            if (!m_Values.TryGetValue(key, out var values))
            {
                values = new List<TValue>();
                m_Values.Add(key, values);
                m_Keys.Add(key);
            }
            values.Add(value);
        }

        /// <summary>Appends every value of <paramref name="other"/>, key by key.</summary>
        public void Add(Multimap<TKey, TValue> other)
        {
            if (other == null)
                return;
            foreach (var pair in other)
            {
                foreach (var value in pair.Value)
                    Add(pair.Key, value);
            }
        }

        public IEnumerator<KeyValuePair<TKey, IList<TValue>>> GetEnumerator()
        {
            foreach (var key in m_Keys)
                yield return new KeyValuePair<TKey, IList<TValue>>(key, m_Values[key]);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
