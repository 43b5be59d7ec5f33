/*
 * Keeps a Dictionary's pairs in two serialized lists. Before Unity saves, the lists are rebuilt
 * from the entries. After it loads, the dictionary is cleared and refilled pair by pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dictionary whose pairs Unity stores in two parallel lists.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField]
    private List<TKey> keys = new List<TKey>();

    [SerializeField]
    private List<TValue> values = new List<TValue>();

    public void OnBeforeSerialize()
    {
        keys.Clear();
        values.Clear();
        foreach (KeyValuePair<TKey, TValue> pair in this)
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        Clear();
        // Lists of unequal length, say 3 keys and 2 values, give 2 entries. A repeated key keeps
        // its last value, because the indexer overwrites it.
        int count = Math.Min(keys.Count, values.Count);
        for (int i = 0; i < count; i++)
        {
            this[keys[i]] = values[i];
        }
    }
}
