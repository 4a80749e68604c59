/*
 * Maps an owner object's hash code to its resource, decrements that resource's count when the
 * owner returns it and destroys it at zero or below; CheckAndDestroy sweeps all entries for counts
 * already at zero.
 */
using System.Collections.Generic;

public class I18NRefCounter : CSharpSingleton<I18NRefCounter>
{
    private Dictionary<int, II18NRes> _dicHashObjectMap = new Dictionary<int, II18NRes>();

    public void AddI18NRes(object resObj, II18NRes res)
    {
        // A second object with the same hash code replaces the earlier entry, and the count is
        // left unchanged.
        _dicHashObjectMap[resObj.GetHashCode()] = res;
    }

    public void ReturnBackI18NRes(object resObj)
    {
        if (resObj != null)
        {
            var hashCode = resObj.GetHashCode();
            // Objects never added are ignored.
            if (_dicHashObjectMap.ContainsKey(hashCode))
            {
                var res = _dicHashObjectMap[hashCode];
                var refCount = res.DecreaseRefCount();
                if (refCount <= 0)
                {
                    res.DestroyRes();
                }
            }
        }
    }

    public void CheckAndDestroy()
    {
        foreach (var item in _dicHashObjectMap)
        {
            if (item.Value.RefCount <= 0)
            {
                item.Value.DestroyRes();
            }
        }
    }
}
