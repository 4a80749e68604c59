/*
 * Shows a speaker tip popup through one shared static instance. ShowTip runs only when MyChatMgr
 * allows it: it loads and instantiates the prefab on first use, shows the popup, announces it with
 * WindowChange and adds one to the tip count. The button, or the close callback passed with
 * WindowChange, hides the popup and announces CloseWindow.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UISpeakerTip : MonoBehaviour
{
    [SerializeField] Popup popUp;
    [SerializeField] Text btn;
    [SerializeField] Toggle toggle;
    [SerializeField] Animator animtor;

    private ShopListItem item;
    private static UISpeakerTip _tip;
    private static GameAssetRequest _request;
    static IEnumerator Initialize()
    {
        if (_tip == null)
        {
            _request = GameAssets.LoadAsync<GameObject>("MyFriends/UI_SpeakerTip");
            yield return _request;
            _tip = GameObject.Instantiate(_request.asset as GameObject).GetComponent<UISpeakerTip>();
        }
    }
    /// <summary>
    /// Instantiate runs Awake, so _tip is already set before Initialize assigns the component
    /// again; any other instance that wakes replaces the shared one.
    /// </summary>
    private void Awake()
    {
        _tip = this;
    }
    public static IEnumerator ShowTip()
    {
        if (MyChatMgr.Instance.canShowSpeakerTip)
        {
            // Loads only while no instance exists, so later calls reuse the same popup.
            yield return Initialize();
            CoroutineProxy.Start(_tip.popUp.Show());
            BackInfo backInfo = new BackInfo(_tip.name);
            backInfo.close = _tip.HidePanel;
            EventCenter.Invoke("WindowChange", backInfo);
            _tip.btn.text = Language.GetText("UI.Speaker.Confirm");
            _tip.toggle.gameObject.SetActive(true);
            _tip.toggle.isOn = false;
            MyChatMgr.Instance.speakerTipCount++;
        }
    }

    public void OnBtnClick()
    {
        // ShowTip adds one per showing, but the confirm button sets the count straight to 3.
        MyChatMgr.Instance.speakerTipCount = 3;
        HidePanel();
    }

    public void HidePanel()
    {
        PlayHideAnimation();
        StartCoroutine(popUp.Hide());
        BackInfo backInfo = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", backInfo);
    }

    private void OnDestroy()
    {
        // _request is static, so destroying the tip unloads the shared asset request.
        _request.Unload();
    }

    void PlayHideAnimation()
    {
        animtor.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("xiaoshi"));
    }
}
