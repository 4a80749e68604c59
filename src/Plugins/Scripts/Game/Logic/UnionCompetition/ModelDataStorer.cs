/*
 * Keeps arbitrary objects under string keys in a dictionary that is created on the first store;
 * storing again under the same key overwrites the old value.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModelDataStorer
{
    private Dictionary<string, object> _dataDictionary;

    private void EnsureDictionary()
    {
        if(_dataDictionary == null)
        {
            _dataDictionary = new Dictionary<string, object>();
        }
    }

    public void StoreData(string key, object data)
    {
        EnsureDictionary();
        _dataDictionary[key] = data;
    }

    public object RetrieveData(string key)
    {
        // Returns null before anything is stored; after that, a key that is missing throws
        // instead.
        return _dataDictionary?[key];
    }
}
