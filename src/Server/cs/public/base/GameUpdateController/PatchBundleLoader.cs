/*
 * Collects asset bundles opened from files and loads a named asset from the first bundle that
 * contains it, so earlier-added bundles win on repeated names; Unload releases every bundle but
 * keeps assets already loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class PatchBundleLoader
{
    private List<AssetBundle> _bundles = new List<AssetBundle>();

    public void Add(string path)
    {
        AssetBundle bundle = AssetBundle.LoadFromFile(path);
        if (bundle != null)
        {
            _bundles.Add(bundle);
        }
    }

    public T Load<T>(string name) where T : Object
    {
        foreach (AssetBundle bundle in _bundles)
        {
            if (bundle.Contains(name))
            {
                return bundle.LoadAsset<T>(name);
            }
        }
        return null;
    }

    public void Unload()
    {
        foreach (AssetBundle bundle in _bundles)
        {
            bundle.Unload(false);
        }
        _bundles.Clear();
    }
}
