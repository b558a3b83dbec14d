/*
 * Small helpers for strings, lists and dictionaries: null-or-empty tests, a random pick, a lookup
 * with a fallback, insert-if-absent and a per-key counter.
 */
using System.Collections.Generic;

public static class CollectionExtensions
{
    public static bool IsNullOrEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }

    public static bool IsNOTNullOrEmpty(this string s)
    {
        return !string.IsNullOrEmpty(s);
    }

    public static T GetRandomItem<T>(this List<T> list)
    {
        // Integer Random.Range excludes its maximum, so the index runs from 0 to Count - 1; an
        // empty list throws at list[0].
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static V GetValue<K, V>(this Dictionary<K, V> dict, K key, V defaultValue = default(V))
    {
        V value;
        return dict.TryGetValue(key, out value) ? value : defaultValue;
    }

    public static void AddIfNotExists<K, V>(this Dictionary<K, V> dict, K key, V value)
    {
        if (!dict.ContainsKey(key))
        {
            dict[key] = value;
        }
    }

    public static void AddToValueOrCreate(this Dictionary<string, int> dict, string key, int value)
    {
        int current;
        // A missing key leaves current at 0, so adding 5 twice to a new key gives 5, then 10.
        dict.TryGetValue(key, out current);
        dict[key] = current + value;
    }

    public static string ToStringPretty(this List<int> list)
    {
        return "[" + string.Join(", ", list) + "]";
    }
}
