/*
 * Ties the slingshot scene's sub-views to this view, draws scene state from AngryBirdContext's
 * data for the player's own scene or a friend's, and runs the drag guide. It also updates local
 * prop counts after trades and opens the message panel. OnEnter, OnEnterFriend and OnExitFriend
 * each reset the main UI for that scene and then redraw the friend head, dragon shell and windbell
 * gifts through ShowScene.
 */
using System.Collections;
using UnityEngine;

public class AngryBirdView : MonoBehaviour
{
    public AngryBirdMainUI mainUI;
    public Windbell windbell;
    public AngryBirdDragon dragon;
    public Slingshot slingshot;
    public AngryBirdFriendHead friendHead;
    public AngryBirdReward reward;
    [SerializeField]
    private GameObject _darkScene;
    [SerializeField]
    private GuideDrag _guideDrag;

    public AngryBirdContext context
    {
        get { return AngryBirdContext.Instance; }
    }

    public AngryBirdData data
    {
        get { return context.data; }
    }

    private void Awake()
    {
        // Every sub-view gets its back-reference here, before any of them is used.
        mainUI.view = this;
        windbell.view = this;
        dragon.view = this;
        slingshot.view = this;
        friendHead.view = this;
        _darkScene.SetActive(false);
        _guideDrag.Hide();
    }

    public IEnumerator OnEnter()
    {
        mainUI.OnEnter();
        ShowScene();
        reward.PlayEntryAppear();
        // While guide turns remain, the main UI goes into guiding mode and the drag hint is shown.
        if (data.guideLeftTimes > 0)
        {
            mainUI.SetGuiding(true);
            StartGuideDrag();
        }
        // The enter coroutine ends half a second after the scene has been set up.
        yield return new WaitForSeconds(0.5f);
    }

    public void OnEnterFriend()
    {
        mainUI.OnEnterFriend();
        ShowScene();
    }

    public void OnExitFriend()
    {
        mainUI.OnEnter();
        ShowScene();
    }

    private void ShowScene()
    {
        // The friend head appears only in a friend's scene, and only then is it refreshed.
        friendHead.gameObject.SetActive(!data.isSelfSecne);
        if (!data.isSelfSecne)
        {
            friendHead.UpdateFriend();
        }
        dragon.SetShellVisible(data.windbellData.isDragon);
        windbell.UpdateGifts(data.windbellData.windbellGifts, true);
        windbell.SetSuperGift(data.windbellData.superGiftId);
    }

    public void SetInteractable(bool value)
    {
        slingshot.touchEnabled = value;
        mainUI.SetBtnsEnable(value);
    }

    public void DarkScene(bool dark)
    {
        _darkScene.SetActive(dark);
    }

    public void StartGuideDrag()
    {
        // The hint runs from the bird's position to 200 units straight below it.
        _guideDrag.Show(slingshot.bird.anchoredPosition, slingshot.bird.anchoredPosition + Vector2.down * 200f);
    }

    public void StopGuideDrag()
    {
        _guideDrag.Hide();
    }

    /// <summary>
    /// After a successful shot, the drag hint is shown again while guide turns remain.
    /// </summary>
    public void OnCheckShotSucceed()
    {
        if (data.guideLeftTimes > 0)
        {
            StartGuideDrag();
        }
    }

    public void OnGuideFinished(float delay)
    {
        StopGuideDrag();
        StartCoroutine(FinishGuide(delay));
    }

    /// <summary>
    /// Guiding mode ends and the buttons come back only after the given delay.
    /// </summary>
    private IEnumerator FinishGuide(float delay)
    {
        yield return new WaitForSeconds(delay);
        mainUI.SetGuiding(false);
        mainUI.SetBtnsEnable(true);
    }

    public void AngryBirdTradeSucc(int selfPropId, string platformId)
    {
        // selfProps is indexed by prop id minus one, so prop 1 is element 0.
        data.selfProps[selfPropId - 1] -= 1;
        EventCenter.Invoke("AngryBirdUpdateProp", null);
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.AngryBirdMsgPanel));
        CSharpSingleton<QuietMgr>.Instance.SendQuiet("AngryBirdExchange", platformId);
    }

    public void RequestChangeTradeSucc(TradeInfo tradeInfo, bool accept)
    {
        // An accepted trade takes one of the player's prop and adds one of the friend's prop. A
        // declined trade of type TradeSend adds one to the player's prop, and any other declined
        // trade changes no counts.
        if (accept)
        {
            data.selfProps[tradeInfo.selfPropId - 1] -= 1;
            data.selfProps[tradeInfo.friendPropId - 1] += 1;
        }
        else if (tradeInfo.tradeType == TradeType.TradeSend)
        {
            data.selfProps[tradeInfo.selfPropId - 1] += 1;
        }
        EventCenter.Invoke("AngryBirdUpdateProp", null);
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.AngryBirdMsgPanel));
    }
}
