// Stand-in for the networking library's utility class (only the members the project calls).
using System.Collections.Generic;

public static class BoltUtils {
    /// <summary>
    /// The items' strings separated by separator.
    /// </summary>
    public static string Join<T>(IEnumerable<T> items, string separator) {
        return string.Join(separator, items);
    }
}
