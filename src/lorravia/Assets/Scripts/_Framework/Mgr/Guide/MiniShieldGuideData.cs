/*
 * Limits the mini shield guide to 2 runs, keeping the run count in UserPrefs under a fixed key. A
 * change of Step from 2 back to 1 counts as one finished run. The "InsetMiniShield" event sets the
 * count straight to the limit and reports the guide, so CanGuide then turns false.
 */
using UnityEngine;

public class MiniShieldGuideData
{
    readonly int _maxGuideCount;

    int _guideCount;
    string _userPrefsGuideCountKey;
    private int _step;

    public MiniShieldGuideData()
    {
        _maxGuideCount = 2;
        _userPrefsGuideCountKey = "minishield_guide4";
        _guideCount = UserPrefs.GetInt(_userPrefsGuideCountKey, 0);

        EventCenter.AddListener("InsetMiniShield", GuideFinish);
    }

    public int Step
    {
        get { return _step; }
        set
        {
            // Only the change from 2 to 1 is counted; other step changes just store the value.
            if (_step == 2 && value == 1)
            {
                _guideCount++;
                UserPrefs.SetInt(_userPrefsGuideCountKey, _guideCount);
            }
            _step = value;
        }
    }

    public bool CanGuide()
    {
        // Also blocked while any other guide is running.
        return _guideCount < _maxGuideCount && !GuideMgr.Instance.IsGuideing;
    }

    public bool CanGuideFinish()
    {
        return _guideCount >= _maxGuideCount;
    }

    public void GuideFinish(object obj = null)
    {

        _guideCount = _maxGuideCount;
        PlayerPrefs.SetInt(_userPrefsGuideCountKey, _maxGuideCount);

        GuideMgr.Instance.ReportGuide(GuideID.MiniShield);
    }
}
