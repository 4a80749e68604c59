/*
 * Decides when the novice guide should run certain steps, from user data, mission state and two
 * locally saved values. The spin count grows on each "ClickWheelButton" event heard outside the
 * novice guide and is saved through UserPrefs. The build flag is saved in PlayerPrefs under a key
 * built from the user id. Exit unregisters the listener and clears both caches, so the next reads
 * load the saved values again.
 */
using UnityEngine;
/// <summary>
/// 引导条件
/// </summary>
public class GuideCondition
{
    /// <summary>
    /// Spin threshold: the wheel guide is wanted while fewer than 3 counted spins have been made.
    /// </summary>
    private int guideWheelCount = 3;
    private int mGuideWheelCount = 0;//引导滚转盘次数
    /// <summary>
    /// -1 means not yet loaded, 0 is false and 1 is true.
    /// </summary>
    private int mIsGuidedToBuild;
    private int lastEnergy; //超转能量


    public GuideCondition()
    {
        mIsGuidedToBuild = -1;
        EventCenter.AddListener("ClickWheelButton", SetGuideWheelCount);
    }

    public bool NeedMapView
    {
        get
        {
            // True only while the novice guide is active and the Guide step is 4 or lower.
            return  ((Global.userData.IsOnNoviceGuide) && (Global.userData.Guide <= 4)); //未完成引导
        }
    }

    public bool NeedGuideMainTask
    {
        get
        {
            // The main-task guide is needed unless the guide mission is finished or the island id
            // is above 1.
            return !(MonoSingleton<MissionMgr>.Instance.IsFinishGuideMission() || Global.islandData.islandId > 1);
        }
    }
    /// <summary>
    /// 引导转盘
    /// </summary>
    bool isNeedGuideWheel
    {
        get
        {
            return GuideWheelCount < guideWheelCount;
        }
    }
    /// <summary>
    /// 引导滚转盘的次数
    /// </summary>
    int GuideWheelCount
    {
        set
        {
            // Storage is written only when the value changes.
            if (mGuideWheelCount != value)
            {
                mGuideWheelCount = value;
                UserPrefs.SetInt("GuideWheelCount", mGuideWheelCount);
            }
        }
        get
        {
            // Zero also means "not loaded", so a saved zero is read again on every get.
            if (mGuideWheelCount == 0) 
            {
                mGuideWheelCount = UserPrefs.GetInt("GuideWheelCount", 0);
            }
            return mGuideWheelCount;
        }
    }

    public bool IsGuidedToBuild
    {
        set
        {
            // Without a uid there is no key, so the set is ignored and the cache is left
            // unchanged.
            if (Global.userData.uid == 0) return;
            
            mIsGuidedToBuild = value ? 1 : 0;
            string key = "Guide.ToBuild" + Global.userData.uid;
            PlayerPrefs.SetInt(key, mIsGuidedToBuild);
            PlayerPrefs.Save();
        }
        get
        {
            // While uid is 0 this returns false and keeps -1, so a later get loads the value once
            // a uid exists.
            if (mIsGuidedToBuild == -1 && Global.userData.uid != 0)
            {
                string key = "Guide.ToBuild" + Global.userData.uid;
                mIsGuidedToBuild = PlayerPrefs.GetInt(key, 0);
            }
            return mIsGuidedToBuild == 1;
        }
    }

    public void Exit()
    {
        EventCenter.RemoveListener("ClickWheelButton", SetGuideWheelCount);
        mGuideWheelCount = 0;
        this.mIsGuidedToBuild = -1;
    }

    void SetGuideWheelCount(object obj)
    {
        if (!Global.userData.IsOnNoviceGuide)
        {
            // Going through the property loads the saved count before incrementing it, then saves
            // it; for example, a saved 2 becomes 3 and isNeedGuideWheel turns false.
            GuideWheelCount++;
        }
    }

    public void GuideSuperWheelClick()
    { 
        // Below full energy, the current value is only recorded for the next click.
        if(!Global.wheelData.superWheelData.FullEnergy)
        {
            lastEnergy = Global.wheelData.superWheelData.currentEnergy;
            return;
        }
        // A full click directly after a recorded maxEnergy does nothing, so the guide is not
        // offered again on later full clicks.
        if(lastEnergy == Global.wheelData.superWheelData.maxEnergy)
        {
            return;
        }
        lastEnergy = Global.wheelData.superWheelData.currentEnergy;
        //滿能量后续點擊，引導超轉
        if (SuperWheelDataBase.NeedGuideClick && !GuideMgr.Instance.IsGuideing)
        {
            GuideMgr.Instance.ActiveGuide(GuideID.ChangeSuperWheel);
        }
    }
}
