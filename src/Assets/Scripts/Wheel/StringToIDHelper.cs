/*
 * Caches Animator.StringToHash results by name, so each string is hashed once until Clear empties
 * the cache; a null name throws from the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class StringToIDHelper : CSharpSingleton<StringToIDHelper>
{
    private Dictionary<string, int> _ids = new Dictionary<string, int>();

    public int GetStateID(string name)
    {
        int id;
        if (!_ids.TryGetValue(name, out id))
        {
            id = Animator.StringToHash(name);
            _ids.Add(name, id);
        }
        return id;
    }

    public void Clear()
    {
        _ids.Clear();
    }
}
