/*
 * Runs the pet window. While the window is enabled, it keeps the heart and diamond labels in step
 * with user data through EventCenter events. It also wires the back button and matches the top
 * canvas group's click blocking to the game's input-enabled value. Show slides the window up from
 * below while the popup opens, then registers it as a window whose close action is the back
 * handler. Hide starts the seabed return, slides the window down, resets the pet camera and
 * announces the close. It then sends any pending carry change and shows the main UI once the
 * camera play has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using UnityEngine.Events;

public class UIPet : MonoBehaviour
{
    /// <summary>
    /// Off-screen spot 300 units below the anchor; Show starts from here and Hide tweens back to
    /// it.
    /// </summary>
    private static readonly Vector2 HideAnchorPos = new Vector2(0f, -300f);
    private static float UiTweenDuration = 0.6f;

    private Popup _popUp;

    [SerializeField]
    private Text heart;

    [SerializeField]
    private Text _diamond;
    [SerializeField]
    private Button _btnBack;

    public CanvasGroup top;

    public Transform container;
    public Transform secondCloseTransForPetGuide;
    public Transform heartIcon;

    public GameObject[] hide42nd = new GameObject[] { };

    public bool BGObjsActive
    {
        set
        {
            for (int i = 0, l = hide42nd.Length; i < l; i++)
            {
                hide42nd[i].SetActive(value);
            }
        }
    }

    void Awake()
    {
        _popUp = GetComponent<Popup>();

        // Fills both labels at once so they show current values before any change event arrives;
        // the args are ignored, so null is fine.
        OnHeartChanged(null);
        OnDiamondChanged(null);
    }

    /// <summary>
    /// 添加窗口相关事件响应
    /// </summary>
    public void OnEnable()
    {
        EventCenter.AddListener("HeartChanged", OnHeartChanged);
        EventCenter.AddListener("DiamondChanged", OnDiamondChanged);

        // Paired with the removal in OnDisable, so enabling the window again does not stack a
        // second back handler.
        _btnBack.onClick.AddListener(UIPetMgr.Instance.OnBtnBackClick);

        GameStateMgr.Instance.InputEnabled.OnValueChanged += OnInputValueChanged;
    }

    /// <summary>
    /// 移除窗口相关事件响应
    /// </summary>	
    public void OnDisable()
    {
        EventCenter.RemoveListener("HeartChanged", OnHeartChanged);
        EventCenter.RemoveListener("DiamondChanged", OnDiamondChanged);

        _btnBack.onClick.RemoveListener(UIPetMgr.Instance.OnBtnBackClick);

        GameStateMgr.Instance.InputEnabled.OnValueChanged -= OnInputValueChanged;
    }

    public IEnumerator Show()
    {
        BGObjsActive = true;

        var uiTransform = transform as RectTransform;
        // Snapping to the hidden spot first makes the slide-in always start from below, wherever
        // the last Hide left the window.
        uiTransform.anchoredPosition = HideAnchorPos;
        uiTransform.DOAnchorPos(Vector2.zero, UiTweenDuration);

        yield return _popUp.Show();

        // Only after the popup has finished showing is the window registered, with the same back
        // handler the button uses as its close action.
        var info = new BackInfo(name);
        info.close = UIPetMgr.Instance.OnBtnBackClick;
        EventCenter.Invoke("WindowChange", info);
    }

    private void OnHeartChanged(object args)
    {
        heart.text = Global.userData.Heart.ValueText;
    }

    private void OnDiamondChanged(object args)
    {
        _diamond.text = Global.userData.Diamond.ValueText;
    }

   private void OnInputValueChanged(bool value)
   {
       // While input is disabled, the top bar stops catching clicks.
       top.blocksRaycasts = value;
   }

    void OnDestroy()
    {
        UIPetMgr.Instance.OnGameObjectDestroy(this);
    }

    public IEnumerator Hide()
    {
        Global.Camera.CameraEnabled = true;

        Coroutine cameraPlay = null;

        GuideMgr.Instance.RemoveEvent(GuideEvent.UIPetShow);
        AudioPlayer.Play("OpenPetUI.mp3");
        // A camera play is started only when the camera is at the seabed; otherwise cameraPlay
        // stays null and Hide does not wait for it.
        if (Global.Camera.Status == CameraStatus.Seabed)
        {
            cameraPlay = CoroutineProxy.Start(Global.Camera.Play(CameraStatus.Play));
        }

        GameStateUtils.DisableInputUntil(EnterSeabedEffect.Instance.Show(true));

        // The seabed effect and any camera play get 0.3 s to start before the window slides out.
        yield return new WaitForSeconds(0.3f);

        var uiTransform = transform as RectTransform;
        uiTransform.DOAnchorPos(HideAnchorPos, UiTweenDuration).SetEase(Ease.InSine);

        yield return _popUp.Hide();

        PetCameraController.Instance.ResetCameraState();

        var info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);

        // ReplaceCarry sets this flag; the status change is sent once here, and the flag is
        // cleared so the next close does not repeat it.
        if (UIPetMgr.Instance.HasChangedCarryStatus)
        {
            PetMgr.Instance.RequestStatusChange(false);
            UIPetMgr.Instance.HasChangedCarryStatus = false;
        }

        // 以上现阶段一定会执行，先放在if(cameraPlay != null{})之前

        if (cameraPlay != null)
        {
            yield return cameraPlay;
        }

        // The main UI returns only after the camera play, if one was started, has finished.
        GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.Seabed);
        
        yield break;
    }

    public void OnBuyDiamondClick()
    {
        // Each buy button runs HideGoofs before opening the shop or the quick buy.
        StartCoroutine(UIPetMgr.Instance.HideGoofs());

        UIShop.Show(3);
    }

    public void OnBuyHeartClick()
    {
        StartCoroutine(UIPetMgr.Instance.HideGoofs());

        QuickBuyProp.Buy("heart", new ReportModules(ReportPrimaryModuleID.pet));
    }

    public void OnBGClick()
    {
        // A background click closes the carry mask, except during the pet guide, which keeps it
        // open.
        if (UIPetMgr.Instance.IsCarryMasking && !GuideMgr.Instance.IsGuideingById(GuideID.Pet))
        {
            UIPetMgr.Instance.MaskAll(false);
        }
    }
}
