/*
 * Keeps instances of one prefab for reuse. Retrive hands out a free instance, or makes a new one,
 * and tracks it as used. Recycle moves an instance back to the free list, deactivated, or destroys
 * it when the free list already holds maxCount. An instance can also return itself on being
 * disabled through a private RecycleOnDisable component, and Destroy destroys every instance in
 * both lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{
    private GameObject _prefab;
    private int _maxCount;
    private bool _dontDestroyOnLoad;
    private List<GameObject> _used = new List<GameObject>();
    private List<GameObject> _free = new List<GameObject>();

    public ObjectPool(GameObject prefab, int count, bool isSelfCreate = false, bool dontDestroyOnLoad = false)
    {
        _prefab = prefab;
        _maxCount = count;
        _dontDestroyOnLoad = dontDestroyOnLoad;
        if (isSelfCreate)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject go = Create();
                go.SetActive(false);
                _free.Add(go);
            }
        }
    }

    private GameObject Create()
    {
        GameObject go = Object.Instantiate(_prefab);
        if (_dontDestroyOnLoad)
        {
            Object.DontDestroyOnLoad(go);
        }
        return go;
    }

    public GameObject Retrive()
    {
        GameObject go = null;
        // Skips free entries destroyed outside the pool, which compare equal to null in Unity, so
        // a dead object is never handed out.
        while (go == null && _free.Count > 0)
        {
            go = _free[_free.Count - 1];
            _free.RemoveAt(_free.Count - 1);
        }
        if (go == null)
        {
            go = Create();
        }
        go.SetActive(true);
        _used.Add(go);
        return go;
    }

    public void Recycle(GameObject go)
    {
        // An object not taken from this pool, or already recycled, is ignored, so a second Recycle
        // can't put a duplicate into the free list.
        if (!_used.Remove(go))
        {
            return;
        }
        // The cap applies only to the free list: with maxCount 5 and 5 objects already free, a
        // sixth returned object is destroyed.
        if (_free.Count < _maxCount)
        {
            go.SetActive(false);
            _free.Add(go);
        }
        else
        {
            Object.Destroy(go);
        }
    }

    public void Recycle()
    {
        // The last taken is freed first, so the next takes hand them out again in the order they were taken (their sibling order).
        GameObject[] used = _used.ToArray();
        for (int i = used.Length - 1; i >= 0; i--)
        {
            Recycle(used[i]);
        }
    }

    public void RecycleOnDeactive(GameObject go)
    {
        RecycleOnDisable recycler = go.GetComponent<RecycleOnDisable>();
        if (recycler == null)
        {
            recycler = go.AddComponent<RecycleOnDisable>();
        }
        // The link is set again on each call, so the component always returns the object to the
        // pool that registered it last.
        recycler.pool = this;
    }

    public void Destroy()
    {
        foreach (GameObject go in _used)
        {
            Object.Destroy(go);
        }
        foreach (GameObject go in _free)
        {
            Object.Destroy(go);
        }
        _used.Clear();
        _free.Clear();
    }

    private class RecycleOnDisable : MonoBehaviour
    {
        public ObjectPool pool;

        private void OnDisable()
        {
            if (pool != null)
            {
                // The link is cleared before recycling. Recycle's own SetActive(false) therefore
                // can't recycle the object again, and a later disable does nothing until the
                // object is registered again.
                ObjectPool owner = pool;
                pool = null;
                owner.Recycle(gameObject);
            }
        }
    }
}
