/*
 * Shows a single shared VIP earnings popup and fills its progress bar, countdown and claim button
 * from a VIPMgr. Show is a coroutine: it loads the prefab on first use, stores the manager and
 * close callback on the static instance, opens the panel, then waits for payment data before
 * filling it. While the object is active and the user is VIP, Update refreshes the bar and
 * countdown once a second. A successful claim animates the bar to zero and locks the button.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIVIPEarning : MonoBehaviour
{
    /// <summary>
    /// SetPanelInfo locks the claim button while cur is below this value; the per-second refresh
    /// unlocks it only once cur is above it.
    /// </summary>
    private const int claimLimit = 100;
    private static UIVIPEarning earning;
    /// <summary>
    /// Kept so that OnDestroy can unload the loaded prefab asset.
    /// </summary>
    private static GameAssetRequest request;

    [SerializeField]
    private Popup popup;
    [SerializeField]
    private GameObject loading;
    [SerializeField]
    private GameObject _leftClaimTime;
    [SerializeField]
    private GuideMaskNew mask;
    [SerializeField]
    private Button claim;
    [SerializeField]
    private Slider slider;
    [SerializeField]
    private Text schedule;
    [SerializeField]
    private Text claimTime;
    [SerializeField]
    private CanvasGroup canvasGroup;

    private Transform _canvasTrans;
    private Transform _trans;
    private VIPMgr _mgr;
    private Action _closeCallBack;
    
    private float _timeFlag = 0f;
    
    private float SliderBar
    {
        get
        {
            return slider.value;
        }
        set
        {
            // The bar and its text always agree: with max 200 and a value of 0.25, the text shows
            // 50 over 200, each number formatted by Utils.FormatNum.
            value = Mathf.Clamp01(value);
            slider.value = value;
            schedule.text = string.Format("{0}/{1}", Utils.FormatNum((long)(_mgr.max * value)), Utils.FormatNum(_mgr.max));
        }
    }

    public static bool Visible
    {
        get
        {
            return earning != null && earning.popup.visible;
        }
    }

    public static IEnumerator Show(VIPMgr mgr,Action close = null,float delay = 0f)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        if (earning == null)
        {
            yield return Initialize();
        }
        earning._mgr = mgr;
        earning._closeCallBack = close;
        earning.ShowPanel();
        earning.loading.SetActive(true);
        // Polls once per frame; if the popup is closed or the instance is gone, the coroutine
        // stops before SetPanelInfo runs.
        while (!PaymentData.IsDataBack("official"))
        {
            if (earning == null || !earning.popup.visible)
            {
                yield break;
            }
            yield return null;
        }
        earning.loading.SetActive(false);
        earning.SetPanelInfo(false);
        yield break;
    }

    private static IEnumerator Initialize()
    {
        if (earning == null)
        {
            request = GameAssets.LoadAsync<GameObject>("VIP/UI_VIPEarning");
            // Input stays disabled until the asset request finishes.
            yield return GameStateUtils.DisableInputUntil(request);
            earning = Instantiate<GameObject>(request.asset as GameObject).GetComponent<UIVIPEarning>();
            VIPMgr.SetUIEarning(earning);
        }
        yield break;
    }

    private void OnEnable()
    {
        // Clears any guide target left from an earlier enable before listening for new ones.
        SetMaskTarget(null);
        EventCenter.AddListener("SetVIPEarningMaskTarget",SetMaskTarget);
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener("SetVIPEarningMaskTarget", SetMaskTarget);
    }

    private void SetMaskTarget(object obj)
    {
        var target = obj as GuideTarget;
        mask.target = target;
    }

    private void OnDestroy()
    {
        if(request != null)
        {
            request.Unload();
        }
    }

    private void ShowPanel()
    {
        canvasGroup.DOFade(0.7f,0.4f);
        CoroutineProxy.Start(popup.Show());
        CleanPanelInfo();
        BackInfo bInfo = new BackInfo(this.name);
        bInfo.close = new UnityAction(HidePanel);
        // Passes HidePanel as the close action in the window-change event.
        EventCenter.Invoke("WindowChange", bInfo);
    }

    private void CleanPanelInfo()
    {
        schedule.text = string.Empty;
        claimTime.text = string.Empty;
        _leftClaimTime.SetActive(false);
    }

    private void SetPanelInfo(bool isDynamic = false)
    {
        SetSchedule(isDynamic);
        Utils.SetButtonLocked(claim, _mgr.cur < claimLimit);
    }

    private void SetSchedule(bool isDynamic = false)
    {
        if (isDynamic)
        {
            // Tweens from the current fill to 0 over 0.5 seconds; each step goes through the
            // setter, so the text follows the bar.
            DOTween.To(()=>SliderBar,x=>SliderBar = x, 0, 0.5f);
        }
        else
        {
            SliderBar = (float)_mgr.cur / _mgr.max;
        }
        if(_mgr.countDownSec > 0)
        {
            _leftClaimTime.SetActive(true);
            // Drops the first three characters of the countdown string; the text turns red once 60
            // seconds or fewer remain.
            claimTime.text = _mgr.countDown.Substring(3);
            claimTime.color = _mgr.countDownSec <= 60 ? Color.red : new Color(0.5725f,0.10196f,0.18039f);
        }
        else
        {
            _leftClaimTime.SetActive(false);
            claimTime.text = string.Empty;
        }

    }

    public static void Hide()
    {
        if (earning == null)
        {
            return;
        }
        earning.HidePanel();
    }
    public void HidePanel()
    {
        canvasGroup.DOFade(0, 0.4f);
        CoroutineProxy.Start(popup.Hide());
        BackInfo bInfo = new BackInfo(this.name);
        EventCenter.Invoke("CloseWindow", bInfo);
        if (_closeCallBack != null)
        {
            _closeCallBack();
            // Cleared after the call, so each Show fires its callback at most once.
            _closeCallBack = null;
        }
    }

    private void Start()
    {
        _trans = transform;
        canvasGroup.alpha = 0;
        _canvasTrans = canvasGroup.transform;
        mask.sliced = true;
        GameObject.Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform,false);
    }

    private void Update()
    {
        // For non-VIP users, the button is locked and no scaling or refresh happens.
        if (Global.userData.Vip.Status != VIPStatus.vip)
        {
            if (claim.enabled)
            {
                Utils.SetButtonLocked(claim, true);
            }
            return;
        }
        ScaleMask();
        UpdateSchedule();
    }

    private void ScaleMask()
    {
        // Skips the exact unit scale and a zero x scale, which would divide by zero.
        if (transform.localScale == Vector3.one || _trans.localScale.x == 0)
        {
            return;
        }
        // Counter-scales the canvas: a root scale of 0.5 gives the canvas a scale of 2.
        _canvasTrans.localScale = Vector3.one * (1f / _trans.localScale.x);
    }

    private void UpdateSchedule()
    {
        _timeFlag += Time.deltaTime;
        if (_timeFlag < 1f)
        {
            return;
        }
        if(!claim.enabled && _mgr.cur > claimLimit)
        {
            Utils.SetButtonLocked(claim, false);
        }
        _timeFlag = 0f;
        SetSchedule(false);
    }

    public void OnBtnClaimClick()
    {
        bool isRequesting = true;
        // The loading overlay stays until the claim callback clears the flag, whether or not the
        // claim succeeded.
        GameStateUtils.ActiveLoadingUntil(() => !isRequesting);
        _mgr.Claim(succ =>
           {
               isRequesting = false;
               if (succ)
               {
                   OnClaimSucc();
               }
           });
    }

    public void OnClaimSucc()
    {
        SetPanelInfo(true);
        Utils.SetButtonLocked(claim, true);
        // Sends the slider's RectTransform as the event payload.
        EventCenter.Invoke("VIPGoldClaim", slider.transform as RectTransform);
    }

    public void OnBtnCheckDetailClick()
    {
        VIPMgr.ShowPrivilege();
    }
}
