/*
 * A popup that asks whether to use another account or continue the game. The static Show stores a
 * one-shot callback, then loads, instantiates and animates the popup. The buttons hide it and call
 * the callback with true for another account or false for continue. Static fields keep the single
 * live instance and its asset request. Showing again hides and destroys the old instance first,
 * and OnDestroy unloads the request.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISelectAccount : MonoBehaviour
{
    [SerializeField]
    private Button _buttonUseAnotherAccount;

    [SerializeField]
    private Button _buttonContinueGame;

    [SerializeField]
    private Text _textMessage;

    private Tween _tween;

    private Popup _popup;

    private static UISelectAccount s_uiSelectAccount;

    private static GameAssetRequest s_request;

    private static Action<bool> _onUserSelect;

    private void Awake()
    {
        _popup = GetComponent<Popup>();

        _buttonUseAnotherAccount.onClick.AddListener(OnButtonUseAnotherAccountClick);
        _buttonContinueGame.onClick.AddListener(OnButtonContinueGameClick);

        transform.SetParent(CanvasSingleton.GetCanvas(), false);
    }

    private void OnButtonUseAnotherAccountClick()
    {
        TweenPanel(false);
        if (_onUserSelect != null)
        {
            // The callback is cleared before it is invoked, so it fires at most once, even if a
            // button and a back-close both trigger.
            Action<bool> action = _onUserSelect;
            _onUserSelect = null;
            action(true);
        }
    }

    private void OnButtonContinueGameClick()
    {
        TweenPanel(false);
        if (_onUserSelect != null)
        {
            Action<bool> action = _onUserSelect;
            _onUserSelect = null;
            action(false);
        }
    }

    public static void Show(Action<bool> onUserSelect, bool hideMainUI = true)
    {
         // A callback still pending from an earlier Show is replaced without being called.
         _onUserSelect = onUserSelect;
         CoroutineProxy.Start(ShowPanel(hideMainUI));
    }

    private static IEnumerator ShowPanel(bool hideMainUI = true)
    {
        if (s_uiSelectAccount)
        {
            s_uiSelectAccount.TweenPanel(false);
            // The old instance must be destroyed before s_request is reassigned, because its
            // OnDestroy unloads whatever request s_request holds at that moment.
            DestroyImmediately();
        }
        s_request = GameAssets.LoadAsync<GameObject>("SelectAccount/UISelectAccount");
        yield return s_request;
        GameObject go = UnityEngine.Object.Instantiate<GameObject>(s_request.asset as GameObject);
        s_uiSelectAccount = go.GetComponent<UISelectAccount>();
        // _popup comes from this instance's Awake.
        s_uiSelectAccount._popup.hideMainUI = hideMainUI;
        s_uiSelectAccount.TweenPanel(true);
    }

    private void TweenPanel(bool isShow)
    {
        BackInfo info = new BackInfo(base.name);
        // A back-close is treated as choosing to continue the game.
        info.close = new UnityAction(OnButtonContinueGameClick);
        EventCenter.Invoke(!isShow ? "CloseWindow" : "WindowChange", info);
        IEnumerator coroutine;
        if (isShow)
            coroutine =  _popup.Show();
        else
            coroutine =  _popup.Hide();
        CoroutineProxy.StartWithoutStop(coroutine);
    }

    public static void DestroyImmediately()
    {
        if (s_uiSelectAccount)
        {
            DestroyImmediate(s_uiSelectAccount.gameObject);
        }
        s_uiSelectAccount = null;
    }

    private void OnDestroy()
    {
        if (s_request != null)
        {
            s_request.Unload();
            s_request = null;
        }
    }
}
