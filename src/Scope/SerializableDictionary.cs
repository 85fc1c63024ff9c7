/*
 * Wraps a Dictionary that Unity cannot serialize. Before serialization it copies the pairs into
 * parallel key and value lists, and after deserialization it rebuilds the dictionary from them.
 * Through ISerializableDictionary it also converts to and from a string-keyed dictionary, parsing
 * keys back by type. While either serialization callback runs, the initialized flag is false, and
 * the writes that check it (Add by key, both Remove overloads, the indexer setter, Clear) are
 * silently ignored; IsLocked reports that flag. Reads go straight to the inner dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
    [Serializable]
    public class SerializableDictionary<T, K> : ISerializableDictionary, IDictionary<T, K>, ISerializationCallbackReceiver
    {
        Dictionary<T, K> dictionary = new Dictionary<T, K>();

        [WorkLinkPublish]
        [SerializeField]
        List<T> keys = new List<T>();

        [WorkLinkPublish]
        [SerializeField]
        List<K> values = new List<K>();

        /// <summary>
        /// Starts true so a fresh instance accepts writes before Unity ever calls the callbacks.
        /// </summary>
        bool initialized = true;
        public bool IsLocked { get => initialized; }

        /// <summary>
        /// Taking the values from the dictionary and put them into the List, so that they can be serialized.
        /// </summary>
        public void OnBeforeSerialize()
        {
            initialized = false;

            keys.Clear();
            values.Clear();

            // The lists are rebuilt from scratch each time, so their order follows the
            // dictionary's enumeration order.
            foreach (KeyValuePair<T, K> element in dictionary)
            {
                keys.Add(element.Key);
                values.Add(element.Value);
            }

            initialized = true;
        }

        /// <summary>
        /// Taking the values from the stored List and put them back into the dictionary after deserialization.
        /// </summary>
        public void OnAfterDeserialize()
        {
            initialized = false;

            dictionary.Clear();

            // Relies on values holding at least as many entries as keys; a repeated key keeps the
            // last value instead of throwing.
            for (int i = 0; i < keys.Count; i++)
            {
                dictionary[keys[i]] = values[i];
            }

            initialized = true;
        }

        public bool ContainsKey(T key)
        {
            return dictionary.ContainsKey(key);
        }

        public bool TryGetValue(T key, out K value)
        {
            return dictionary.TryGetValue(key, out value);
        }

        public ICollection<T> Keys => dictionary.Keys;

        public ICollection<K> Values => dictionary.Values;

        #region ISerializableDictionary

        Type ISerializableDictionary.GetKeyType()
        {
            return typeof(T);
        }

        Type ISerializableDictionary.GetValueType()
        {
            return typeof(K);
        }

        Dictionary<string, object> ISerializableDictionary.CastToSimpleDictionary()
        {
            var output = new Dictionary<string, object>();

            foreach (var item in dictionary)
            {
                // Keys become their ToString text; the value objects are placed as they are.
                output.Add(item.Key.ToString(), item.Value);
            }

            return output;
        }

        void ISerializableDictionary.PopulateFromSimpleDictionary(Dictionary<string, object> dict)
        {
            dictionary.Clear();

            foreach (var item in dict)
            {
                // Uses Add, so two strings that parse to the same key, such as "1" and "01" for
                // int keys, throw; a value of another type makes the cast throw.
                dictionary.Add(ParseToT(item.Key), (K)item.Value);
            }
        }

        /// <summary>
        /// Only string, int, float and bool keys can be parsed back; any other key type throws
        /// NotImplementedException.
        /// </summary>
        private T ParseToT(string value) => value switch
            {
                _ when typeof(T) == typeof(string) => (T)(object)value,
                _ when typeof(T) == typeof(int) => (T)(object)int.Parse(value),
                _ when typeof(T) == typeof(float) => (T)(object)float.Parse(value),
            _ when typeof(T) == typeof(bool) => (T)(object)bool.Parse(value),
            _ => throw new NotImplementedException($"Having a key of type {typeof(T)} in a SerializableDictionary is unimplemented.")
        };

        #endregion

        #region IDictionary

        public void Add(T key, K value)
        {
            if(initialized)
                dictionary.Add(key, value);
        }

        public bool Remove(T key)
        {
            // Returns false without removing anything while a callback is in progress.
            return initialized && dictionary.Remove(key);
        }

        public K this[T index]
        {
            get => dictionary[index];
            set
            {
                if(initialized)
                    dictionary[index] = value;
            }
        }

        #endregion
        #region ICollection

        /// <summary>
        /// Unlike Add(key, value), this overload does not check initialized.
        /// </summary>
        public void Add(KeyValuePair<T, K> item)
        {
            ((ICollection<KeyValuePair<T, K>>)dictionary).Add(item);
        }

        public void Clear()
        {
            ICollection<KeyValuePair<T, K>> dictionary = this.dictionary;
            if (initialized)
                dictionary.Clear();
        }

        public bool Contains(KeyValuePair<T, K> item)
        {
            return ((ICollection<KeyValuePair<T, K>>)dictionary).Contains(item);
        }

        public void CopyTo(KeyValuePair<T, K>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<T, K>>)dictionary).CopyTo(array, arrayIndex);
        }

        public bool Remove(KeyValuePair<T, K> item)
        {
            ICollection<KeyValuePair<T, K>> dictionary = this.dictionary;
            return initialized && dictionary.Remove(item);
        }
        public int Count => ((ICollection<KeyValuePair<T, K>>)dictionary).Count;

        public bool IsReadOnly => ((ICollection<KeyValuePair<T, K>>)dictionary).IsReadOnly;
        #endregion

        #region IEnumerable

        public IEnumerator<KeyValuePair<T, K>> GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<T, K>>)dictionary).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)dictionary).GetEnumerator();
        }

        #endregion
    }

}
