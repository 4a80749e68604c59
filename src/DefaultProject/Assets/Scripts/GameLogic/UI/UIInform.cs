/*
 * Shows a popup notice built from OnlineInformData, loading the UI_Inform prefab on demand. Show
 * drops the notice when the game status is not Playing, during battle, or while CanShow is false.
 * While the UICollectCoins window is showing, Show queues the data in a static list instead. One
 * shared WaitToShow coroutine then replays every queued item through Show once that window closes.
 * ShowPanel fills in icons, text and optional audio, and for Steal notices it loads a separate
 * animated prefab under the camera. An enabled instance keeps the wheel button disabled on its own
 * channel and listens for Logout, which clears the queue and destroys the panel.
 */
using DG.Tweening;
using Framework.Plugin.AT;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIInform : MonoBehaviour {
    public static bool CanShow = true;
    private Popup popup;
    /// <summary>
    /// Static, so queued notices are shared by every call of Show and outlive any single panel
    /// instance.
    /// </summary>
    private static List<OnlineInformData> _waitShowList = new List<OnlineInformData>();
    public static GameAssetRequest request;
    public RectTransform container;
    public ConfirmContent content;
    public GameObject petIcon;
    public Button confirmButton;
    public Text btnText;

    /// <summary>
    /// Non-null while a WaitToShow loop is pending. Show checks it so that only one loop drains the
    /// queue at a time.
    /// </summary>
    private static Coroutine _waitShowCoroutine;

    private void OnEnable()
    {
        GameStateMgr.Instance.WheelButonEnabled.SetValue(false, GameStateChannel.UIInform);
        GuideMgr.Instance.InvokeEvent(GuideEvent.UIInformAcitve, true);
        EventCenter.AddListener("Logout", OnLogout);
    }

    private void OnDisable()
    {
        GameStateMgr.Instance.WheelButonEnabled.SetValue(true, GameStateChannel.UIInform);
        GuideMgr.Instance.InvokeEvent(GuideEvent.UIInformAcitve, false);
        EventCenter.RemoveListener("Logout", OnLogout);
    }

    private void OnDestroy()
    {
        request.Unload();
    }

    private void OnLogout(object args)
    {
        // Resetting the handle lets the next queued notice start a fresh WaitToShow.
        _waitShowCoroutine = null;
        _waitShowList.Clear();
        Destroy(gameObject);
    }

    public static IEnumerator Show(OnlineInformData data)
    {
        if (Global.gameStatus != GameStatus.Playing ||
            MonoSingleton<DungeonMgr>.Instance.IsInBattle() ||
            CanShow == false)
        {
            yield break;
        }

        if (IsNeedWaitShow())
        {
            _waitShowList.Add(data);
            if (_waitShowCoroutine == null)
            {
                _waitShowCoroutine = CoroutineProxy.Start(WaitToShow());
            }
            yield break;
        }

        request = GameAssets.LoadAsync<GameObject>(@"Common/UI/UI_Inform");
        yield return request;
        // The static request keeps the most recently loaded asset so that OnDestroy can unload it.
        var uiInform = Instantiate(request.asset as GameObject).GetComponent<UIInform>();
        uiInform.popup = uiInform.GetComponent<Popup>();
        uiInform.popup.isPopup = false;
        uiInform.ShowPanel(data);
    }
    public static IEnumerator WaitToShow()
    {
        while (IsNeedWaitShow())
        {
            yield return null;
        }

        // The count is read once before the loop. Each replayed Show re-checks Playing status,
        // battle state and CanShow, so a queued notice can still be dropped at this point.
        for (int i = 0, count = _waitShowList.Count; i < count; i++)
        {
            CoroutineProxy.Start(Show(_waitShowList[i]));
        }
        // The list is cleared only after every queued item has been passed to Show.
        _waitShowList.Clear();
        _waitShowCoroutine = null;
    }

    public static bool IsNeedWaitShow()
    {
        return MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UICollectCoins);
    }

    public void Hide()
    {
        CoroutineProxy.Start(popup.Hide());
    }

    private void ShowPanel(OnlineInformData data)
    {
        if (string.IsNullOrEmpty(data.AudioName) == false)
        {
            StartCoroutine(ShowAudioPlay(data.AudioName));
        }
        for (int i = 0, count = data.iconList.Count; i < count; i++)
        {
            SetSprite(data.iconList[i]);
        }
        switch (data.Type)
        {
            case HandleType.Steal:
                // This also stops a ShowAudioPlay started just above for the same notice, before
                // the octopus animation begins.
                StopAllCoroutines();
                StartCoroutine(PlayOctopus());
                break;
            default:
                break;
        }
        if (string.IsNullOrEmpty(data.ConfirmButtonText) == false)
        {
            btnText.text = data.ConfirmButtonText;
        }
        content.SetContent(data.Content, data.NameList);
        CoroutineProxy.Start(popup.Show());

        GuideMgr.Instance.SetTarget(GuideTargetID.UIInformConfirmBtn, confirmButton.transform, GuideTargetType.UI);
    }

    private IEnumerator ShowAudioPlay(string audioName)
    {
        yield return new WaitForSeconds(0.3f);
        GuideAudioPlayer.Instance.PlayAudio(audioName);
    }

    private void SetSprite(ConfirmMsgType iconType)
    {
        // Each icon type gets its own new Image child under petIcon. For example, an iconList with
        // three entries adds three images.
        var child = new GameObject().transform;
        child.SetParent(petIcon.transform);
        child.localPosition = Vector3.zero;
        child.localScale = Vector3.one;
        var image = child.gameObject.AddComponent<Image>();
        image.sprite = Global.assets.petAndPropIcon.GetSprite(iconType);
        image.SetNativeSize();
    }

    private IEnumerator PlayOctopus()
    {
        GameAssetRequest relRequest = GameAssets.LoadAsync<GameObject>(@"Common/Wheel/UserBeStole");
        yield return relRequest;
        // The prefab root acts as the moving holder parented to the camera, and its first child is
        // the object that plays the animation.
        var octopus = Instantiate(relRequest.asset as GameObject).transform.GetChild(0).gameObject;
        octopus.transform.parent.SetParent(Global.Camera.transform, false);

        octopus.SetActive(true);

        // Times are given in 60ths of a second. After a 50/60 s delay, the holder slides 0.25
        // units right over 65/60 s (about 1.08 s), ending near 1.92 s. The child is then destroyed
        // at 1.945 s.
        octopus.transform.parent.DOLocalMove(Vector3.right * 0.25f, 65f / 60f).SetDelay(50f/60f);
        var animation = octopus.GetComponent<Animation>();
        animation.Play("Steal");
        yield return new WaitForSeconds(1.945f);
        Destroy(octopus);
        relRequest.Unload();
    }
}
