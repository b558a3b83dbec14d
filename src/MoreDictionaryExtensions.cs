/*
 * Clone copies the entries into a new Dictionary that uses the default key comparer;
 * reference-type keys and values are shared, not duplicated.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MoreDictionaryExtensions
{
    public static Dictionary<TKey, TValue> Clone<TKey, TValue>(
        this Dictionary<TKey, TValue> dict)
    {

        var newDict = new Dictionary<TKey, TValue>();
        foreach (var entry in dict)
        {
            newDict[entry.Key] = entry.Value;
        }

        return newDict;
    }
}
