/*
 * Posts the super wheel newbie request behind a loading screen. When the request returns 0, it
 * passes the reply to the super wheel data, starts the SuperWheel guide and records the superWheel
 * unlock mission.
 */
using System.Collections;
using LitJson;

public class SuperWheelGuideData : CSharpSingleton<SuperWheelGuideData>
{
    public IEnumerator RequestGuide()
    {
        var op = HTTP.Submit("magicWheel/newbie/", false);
        yield return GameStateUtils.ActiveLoadingUntil(op);
        JsonData json = op.GetJsonData();
        var requestRes = JsonUtils.GetRequestRet(json);
        if (requestRes == 0)
        {
            Global.wheelData.superWheelData.ParseGuideData(json);
            GuideMgr.Instance.ActiveGuide(GuideID.SuperWheel);
            MonoSingleton<MissionMgr>.Instance.RecordMainMission("unLock", 1, "superWheel");
        }
    }
}
