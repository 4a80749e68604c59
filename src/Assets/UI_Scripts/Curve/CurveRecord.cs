/*
 * Keeps animation curves set in the inspector, in three arrays: popup curves keyed by PopupType,
 * general named curves, and wheel curves. The static getters reach the instance through
 * Global.assets.curves and do a linear search. The first matching entry wins and null entries are
 * skipped. A miss logs an error and returns a new empty AnimationCurve, so callers never get null.
 */
using UnityEngine;
using XLua;

public class CurveRecord : MonoBehaviour
{
    [SerializeField] private PopCurveDic[] _popCurve;
    [SerializeField] private CurveDic[] _curves;
    [SerializeField] private CurveDic[] _wheelCurves;

    #region 弹窗动画曲线
    [System.Serializable]
    private class PopCurveDic
    {
        public PopupType Type;

        public AnimationCurve Curve;
    }

    /// <summary>
    /// A popup type listed twice returns the first curve in array order.
    /// </summary>
    AnimationCurve FindPopupCurve(PopupType type)
    {
        for (int i = 0; i < _popCurve.Length; i++)
        {
            if (_popCurve[i] == null || _popCurve[i].Type != type) continue;
            return _popCurve[i].Curve;
        }

        Debug.LogError("No Curve About Pop Type : " + type);
        // A fresh empty curve is returned on every miss, so changes to it are not shared or
        // stored.
        return new AnimationCurve();
    }
    #endregion

    #region 普通曲线
    [System.Serializable]
    private class CurveDic
    {
        public AnimationCurve Curve;

        public string Name = string.Empty;
    }

    /// <summary>
    /// Name matching is an exact string compare, and curves is searched from index 0.
    /// </summary>
    AnimationCurve FindCurve(string name, CurveDic[] curves)
    {
        for (int i = 0; i < curves.Length; i++)
        {
            if (curves[i] == null || curves[i].Name != name) continue;
            return curves[i].Curve;
        }

        Debug.LogError("No Curve Of Name : " + name);
        return new AnimationCurve();
    }

    /// <summary>
    /// 转圈曲线
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static AnimationCurve GetWheelCurve(string name)
    {
        // Wheel names are looked up only in _wheelCurves, so the same name can give a different
        // curve than GetCurve, which searches _curves.
        return Global.assets.curves.FindCurve(name, Global.assets.curves._wheelCurves);
    }
    #endregion

    /// <summary>
    /// 弹出窗口曲线
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static AnimationCurve GetPopupCurve(PopupType type)
    {
        return Global.assets.curves.FindPopupCurve(type);
    }

    public static AnimationCurve GetCurve(string name)
    {
        return Global.assets.curves.FindCurve(name, Global.assets.curves._curves);
    }
}
