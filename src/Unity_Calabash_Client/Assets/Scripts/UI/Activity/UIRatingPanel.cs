/*
 * Star rating window: the user picks between one and StarBtns.Length stars, confirms, and the mark
 * is posted to the server. OnAwake renames each star button to its 1-based position so OnStarBtn
 * can parse the count from the clicked object's name, and _currentSelectStarNum carries that count
 * to the submit, the server callback and the focus handler. The server reply decides whether
 * reward data is saved, a feedback window opens or a generic error is shown. Regaining app focus
 * with five stars selected opens the reward window.
 */
using Spine.Unity;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIRatingPanel : UIWin
{
    public Button CloseBtn;
    public Button SureBtn;
    public Language SureBtnText;
    public Button[] StarBtns;
    public Image[] StarImages;
    public SkeletonGraphic Topskeleton;
    public Transform TextImage;
    public FadeImage fadeImage;

    int _currentSelectStarNum = 0;//用户当前选择的星星数量

    protected override void OnAwake()
    {
        base.OnAwake();
        CloseBtn.onClick.AddListener(OnCloseClickBtn);
        SureBtn.onClick.AddListener(OnSureClickBtn);
        for (int i = 0; i < StarBtns.Length; i++)
        {
            EventTriggerListener.Get(StarBtns[i].gameObject).onClick = OnStarBtn;
            StarBtns[i].gameObject.name = (i + 1).ToString();
        }
    }

    IEnumerator ShowTopSkeleton(SkeletonGraphic skeleton)
    {
        // Deactivating and reactivating one frame later restarts the skeleton, then animation 1
        // plays once before animation 2 loops.
        skeleton.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        skeleton.gameObject.SetActive(true);
        skeleton.ChangeAnimation("1", false, 1);
        skeleton.SetTime();
        yield return skeleton.WaitForCompletion();
        skeleton.ChangeAnimation("2", true, 1);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        _currentSelectStarNum = 0;
        for (int i = 0; i < StarBtns.Length; i++)
        {
            // The loop is bounded by StarBtns.Length, so StarImages must be at least as long.
            StarImages[i].gameObject.SetActive(false);
        }
        Utils.SetImageGreyStatus(SureBtn.gameObject,false);
        StartCoroutine(ShowTopSkeleton(Topskeleton));
    }

    IEnumerator TextAnimation()
    {
        yield return new WaitForSeconds(0.5f);
        TextImage.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
    }

    void OnCloseClickBtn()
    {
        Close();
    }

    void OnSureClickBtn()
    {
        // With zero stars only a tip appears and nothing is sent.
        if (_currentSelectStarNum == 0)
        {
            TopTip.Show(Language.GetText("UI.rating.tip4"));
        }
        else
        {
            ReportRatingData();
        }
    }

    void OnStarBtn(GameObject go)
    {
        int index = int.Parse(go.name);
        _currentSelectStarNum = index;
        for (int i = 0; i < StarBtns.Length; i++)
        {
            // Picking the third star (name "3") activates images 0 to 2 and hides the rest.
            StarImages[i].gameObject.SetActive(i <= index - 1);
        }
        Utils.SetImageGreyStatus(SureBtn.gameObject, true);
    }

    /// <summary>
    /// 上报评级结果
    /// </summary>
    void ReportRatingData()
    {
        WWWForm form = new WWWForm();
        form.AddField("mark",_currentSelectStarNum);
        HTTP.Submit("markReward/reward/", form, (json, protoData) => 
        {
            int code = JsonUtils.GetRequestRet(json);
            // Only on success does the panel stay open; the other two branches close it.
            if (code == 0)
            {
                CSharpSingleton<RatingController>.Instance.SaveRatingRewardData(json,_currentSelectStarNum);
                Utils.ToThumbUp();
            }
            else if (code == 127802)
            {
                CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.UIRatingFeedback));
                OnCloseClickBtn();
            }
            else
            {
                ErrorCodeHelper.ProcessErrorCodeGenerally(JsonUtils.GetRequestRet(json));
                OnCloseClickBtn();
            }
        }); 
    }

    void OnApplicationFocus(bool isOnFocus)
    {
        // Runs on every focus regain, so five selected stars open the reward window and close this
        // panel whether or not the submit has finished.
        if (isOnFocus && _currentSelectStarNum == 5)
        {
            //弹出领取奖励窗口
            CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.UIRatingReward));
            OnCloseClickBtn();
        }
    }

    protected override void OnWinDestroy()
    {
        base.OnWinDestroy();
        CloseBtn.onClick.RemoveListener(OnCloseClickBtn);
        SureBtn.onClick.RemoveListener(OnSureClickBtn);
    }
}
