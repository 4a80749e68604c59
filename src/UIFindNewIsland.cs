/*
 * Shows the discovered-island panel, then handles whether the player shares it before the panel's
 * onConfirm action runs. OnEnable fills the island name, avatar and nickname, resets the loading
 * text and starts the sound. OnConfirm picks one of three paths: share at once when the toggle is
 * visible and on, ask through the UIToShare window when it is off and a share reward exists, or
 * confirm directly. Sharing captures a screenshot on Tencent before calling ShareMgr, and the
 * finish callback records success and confirms. GetShareReward, run later by a caller, claims the
 * reward only after a successful share.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class UIFindNewIsland : MonoBehaviour
{
    public Text islandName;
    public Text content;
    public Toggle shareToggle;
    public UnityAction onConfirm;
    public RewardPreviewItem shareReward;
    public GameObject captureImage;
    public HeadImage headImage;
    public GameObject confirmBtn;
    public Text myName;
    public GameObject frameObj;
    public GameObject IslandNameBgObj;

    [SerializeField]
    private RectTransform _capRect;

    private Animator animator;
    public CanvasGroup _shareToggleCanvasGroup;
    private bool _isShareSucc;
    private bool isShare;

    private float mProgress;
    private bool  mLoadingActive;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        // Canvas alpha serves as the visibility flag for the share toggle; OnConfirm reads an
        // alpha of exactly 1 to mean the share option is shown.
        _shareToggleCanvasGroup.alpha = 0;
        captureImage.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        islandName.text = AssetBundleManager.GetIslandAsset(Global.islandData.islandId).islandName;
        loadingActive   = false;
        progress        = 0;
        StartCoroutine(PlayAudio());

        shareToggle.isOn = true;

        // Avatar
        headImage.SetHead(Global.userData.head, Global.userData.headUrl);

        myName.text = Global.userData.nick.ToString();

        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportOpenType(TencentShareType.FindIsland, ShareOpenType.Initiative);
    }

    public void ShowBtnToggle()
    {
        // Hiding the share entry sets alpha to 0, so OnConfirm skips sharing entirely.
        _shareToggleCanvasGroup.alpha = Global.IsHideShareEntry ? 0 : 1;
        shareToggle.isOn              = true;

        RewardData rd = Global.islandData.shareReward;
        var        rp = new List<RewardPreviewItem>();
        rp.Add(shareReward);
        rd.ShowForRewardPreviewItem(rp);
    }

    private void ShowShareInfo(bool isShow)
    {
        // Swaps the normal frame and name for the capture layout, and back again when isShow is
        // false.
        frameObj.SetActive(!isShow);
        IslandNameBgObj.SetActive(!isShow);
        this.islandName.gameObject.SetActive(!isShow);
        captureImage.gameObject.SetActive(isShow);
    }

    private IEnumerator PlayAudio()
    {
        yield return new WaitForSeconds(1f);
        AudioPlayer.Play("NewIslandUI.mp3");
    }

    public void OnConfirm()
    {
        // Reset so that a previous share's success cannot unlock the reward.
        _isShareSucc = false;
        if (_shareToggleCanvasGroup.alpha == 1)
        {
            if (shareToggle.isOn)
            {
                isShare = true;
                // Input stays disabled until the capture-and-share coroutine finishes.
                GameStateUtils.DisableInputUntil(CaptureShare());
            }
            else
            {
                if (Global.islandData.shareReward.RewardCount > 0)
                {
                    StartCoroutine(UIManager.Instance.OpenWin(WinID.UIToShare,
                                                              ToShareCallBack));
                }
                else
                {
                    Confirm();
                }
            }
        }
        else
        {
            Confirm();
        }
    }

    private void ToShareCallBack(object obj)
    {
        // The window result must be a boxed bool, or the cast throws.
        isShare = (bool) obj;
        if (isShare)
        {
            GameStateUtils.DisableInputUntil(CaptureShare());
        }
        else
        {
            Confirm();
            CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(ShareResultStatus.Close);
            CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareData(null);
        }
    }

    private IEnumerator CaptureShare()
    {
        yield return new WaitForSeconds(0.4f);
        if (Global.platform == Platform.Tencent)
        {
            //腾讯平台需要截大图，操作更换UI到截图UI上
            yield return new WaitForSeconds(0.4f);
            ShowShareInfo(true);

            yield return new WaitForEndOfFrame();

            yield return CSharpSingleton<ShareMgr>.Instance.CaptureImage(TencentShareType.FindIsland, _capRect);

            yield return new WaitForEndOfFrame();
        }

        // Every platform reaches this share call; only Tencent captures an image first.
        CSharpSingleton<ShareMgr>.Instance.Share(TencentShareType.FindIsland, ToShareFinishCallBack);
    }

    private void ToShareFinishCallBack(FriendShareResult result)
    {
        _isShareSucc = result.IsSucc;
        ShowShareInfo(false);
        Confirm();

        if (_isShareSucc)
        {
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("upIslandShare", 1);
        }
    }

    public IEnumerator GetShareReward()
    {
        // All three checks must pass: the player chose to share, the share succeeded, and a reward
        // exists.
        if (isShare && _isShareSucc && Global.islandData.shareReward.RewardCount != 0)
        {
            var request = HTTP.Submit("userplanet/shareReward", true);
            yield return GameStateUtils.DisableInputUntil(request);

            var json = request.GetJsonData();
            var ret  = JsonUtils.GetRequestRet(json);
            // A ret of 0 means the server accepted the claim, and only then is the reward box
            // shown.
            if (ret == 0)
            {
                var info = MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data"));

                yield return info.MultipleWithBox(string.Empty, "box3").Display().WaitForComplete();
            }
        }
    }

    private void Confirm()
    {
        if (onConfirm != null)
        {
            onConfirm();
        }
    }

    public void Hide()
    {
        animator.SetTrigger(StringToIDHelper.Instance.GetStateID("Hide"));
    }

    public void OnHideComplete()
    {
        Destroy(gameObject);
    }

    private void OnTencentCallBack(FriendShareResult result)
    {
        if (this)
        {
            Confirm();
        }
    }

    public float progress
    {
        get { return mProgress; }
        set
        {
            // Setting an equal value is ignored, so the text is not rebuilt.
            if (mProgress == value)
            {
                return;
            }

            mProgress = value;

            SetContent();
        }
    }

    public bool loadingActive
    {
        get { return mLoadingActive; }
        set
        {
            mLoadingActive = value;

            SetContent();
        }
    }

    private void SetContent()
    {
        // For example, a progress of 0.456 while loading shows "45%"; at 1 or when loading is
        // inactive the localized content text is shown.
        if (mProgress == 1f || !mLoadingActive)
        {
            content.text = Language.GetText("FindNewIsland.content");
        }
        else
        {
            content.text = ((int) (mProgress * 100)) + "%";
        }
    }
}
