/*
 * Small extension helpers for dictionaries of lists, enumerables and read-only lists; only ListAdd
 * changes its input.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Scope {
    public static class CollectionExtensions {
        /// <summary>
        /// Creates the list on the first add for a key, so a key is present only once it holds a
        /// value.
        /// </summary>
        public static void ListAdd<K, V>(this Dictionary<K, List<V>> d, K k, V v) {
            if (!d.ContainsKey(k)) {
                d[k] = new List<V>();
            }

            d[k].Add(v);
        }

        public static string ConvertToString(this System.Collections.IEnumerable list) {
            var sb = new StringBuilder();

            foreach (var obj in list) {
                sb.Append(obj.ToString());
            }

            return sb.ToString();
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> list) {
            // Count() may walk the whole sequence, and null counts as empty.
            return list == null || list.Count() == 0;
        }

        public static string Join(this IEnumerable<string> values, string separator) {
            return string.Join(separator, values);
        }

        /// <summary>
        /// Linear search with object.Equals that returns the first match or -1; for [a, b, a],
        /// finding a gives 0.
        /// </summary>
        public static int IndexOf<T>(this IReadOnlyList<T> self, T elementToFind) {
            int i = 0;
            foreach (T element in self) {
                if (Equals(element, elementToFind))
                    return i;
                i++;
            }

            return -1;
        }
    }
}
