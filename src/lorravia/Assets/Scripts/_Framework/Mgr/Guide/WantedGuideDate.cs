/*
 * Counts down the spins left before the Wanted guide, starting from "tili" in "wantGuide" or
 * int.MaxValue if that data is absent. Each "SpinTheWheel" event subtracts the bet multiple. At
 * zero or below, the class asks the server, and a success sets _guideMark. A later spin that is
 * not paused, on or just after the super wheel, or during the SuperWheel guide then starts the
 * Wanted guide and unsubscribes.
 */
using System.Collections;
using LitJson;
using UnityEngine.Events;

public class WantedGuideDate
{
    private bool _isSuperWheelLast;
    private bool _guideMark;

    public int remainSpinCount;

    ~WantedGuideDate()
    {
        EventCenter.RemoveListener("SpinTheWheel", OnSpinTheWheel);
    }

    public WantedGuideDate(JsonData json)
    {
        remainSpinCount = int.MaxValue;
        ParseData(json);
        EventCenter.AddListener("SpinTheWheel", OnSpinTheWheel);
    }

    public void ParseData(JsonData json)
    {
        var data = JsonUtils.GetJson(json, "wantGuide");
        if (data == null)
        {
            return;
        }
        remainSpinCount = JsonUtils.GetInt(data, "tili", int.MaxValue);
    }

    void OnSpinTheWheel(object parms)
    {
        if (remainSpinCount > 0)
        {
            // For example, a count of 5 with a multiple of 2 goes 3, 1, -1, and the request is
            // sent on the third spin.
            remainSpinCount -= BetData.Multiple;
        }
        if (remainSpinCount <= 0)
        {
            CoroutineProxy.Start(RequestGuide());
        }

        if (TaskManager.Instance.IsPause() || Wheel.OnSuperWheel || _isSuperWheelLast || GuideMgr.Instance.IsGuideingById(GuideID.SuperWheel))
        {
            // Remembers whether the super wheel is active, so the first spin after it ends is also
            // skipped before the guide can start.
            _isSuperWheelLast = Wheel.OnSuperWheel;
            return;
        }

        if (_guideMark && AttackController.HasWantedGuideInfo)
        {
            _guideMark = false;
            GuideMgr.Instance.ActiveGuide(GuideID.Wanted);
            EventCenter.RemoveListener("SpinTheWheel", OnSpinTheWheel);
        }
    }

    private IEnumerator RequestGuide()
    {
        var op = HTTP.Submit("tongji/guide", false);
        yield return op;
        JsonData json = op.GetJsonData();
        var requestRes = JsonUtils.GetRequestRet(json);
        if (requestRes == 0)
        {
            _guideMark = true;
            // 老数据此时还是int.MaxValue
            remainSpinCount = int.MaxValue;
            UnityEngine.Debug.Log("Request WantedGuide Success");
        }
    }
}
