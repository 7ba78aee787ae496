using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Ellemex.Framework.Wpf
{
    /// <summary>
    /// A dictionary that tells bound lists when entries are added or it is cleared. It lists its
    /// entries (key and value pairs) in the order they were added.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged
    {
        private readonly Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
        private readonly List<TKey> keys = new List<TKey>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// The values in the order they were added.
        /// </summary>
        public IEnumerable<TValue> Values
        {
            get
            {
                foreach (TKey key in keys)
                {
                    yield return dictionary[key];
                }
            }
        }

        public TValue this[TKey key]
        {
            get { return dictionary[key]; }
        }

        /// <summary>
        /// Throws ArgumentException when the key is there already, as a Dictionary does.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            dictionary.Add(key, value);
            keys.Add(key);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value), keys.Count - 1));
        }

        public bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }

        public void Clear()
        {
            dictionary.Clear();
            keys.Clear();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            foreach (TKey key in keys)
            {
                yield return new KeyValuePair<TKey, TValue>(key, dictionary[key]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
