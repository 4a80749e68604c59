/*
 * Base for chat list panels: subclasses supply list items, filter incoming messages and rebuild
 * content, while this class drives a VirtualList inside a ScrollRect. Each "MyFriendNewMsg" event
 * that a subclass accepts appends one item, and the list either scrolls to the bottom or, if the
 * reader has scrolled far up, shows a new-message button with a count. Changing the chat type
 * clears the list and rebuilds it once the subclass stops asking to wait. Each LateUpdate also
 * watches the on-screen keyboard and slides the viewport up or back down with DOTween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public abstract class UIChatComponentBase : MonoBehaviour
{
    [SerializeField] protected MyChatMgr.RoomType _chatType;
    [SerializeField] protected GameObject _newMsgBtn;
    [SerializeField] protected GameObject _loading;
    [SerializeField] private ScrollRect _scrollRect;
    [SerializeField] protected VirtualList _vlist;
    /// <summary>
    /// Serialized flag that enables the keyboard-driven viewport movement in CheckMoveContent.
    /// </summary>
    [SerializeField] private bool _needMoveContent;

    protected int _uid;
    protected RectTransform _scrollViewRect;
    protected RectTransform _scrollContentRect;

    private Text _newMsgBtnText;
    private int _newMsgCount;
    private bool _keyboardVisible;
    private Coroutine _cMove;
    private Coroutine _cResetBottom;

    /// <summary>
    /// Sets the default for new instances; a value saved in the inspector replaces it when Unity
    /// deserializes the component.
    /// </summary>
    protected UIChatComponentBase()
    {
        _needMoveContent = true;
    }

    protected void Awake()
    {
        var trans = Instantiate(Global.assets.loadingPrefab).transform;
        trans.SetParent(_loading.transform, false);
        SetNewMsgBtn();
        SetVirtualList();
        // Viewport and content rects are cached once here and used by the scroll-distance check
        // and the keyboard movement.
        _scrollViewRect = _scrollRect.viewport;
        _scrollContentRect = _scrollRect.content;
    }

    private void SetNewMsgBtn()
    {
        if (_newMsgBtn == null)
        {
            return;
        }
        _newMsgBtnText = _newMsgBtn.GetComponentInChildren<Text>();
        _newMsgBtn.GetComponent<Button>().onClick.AddListener(OnBtnNewMsgClick);
    }

    /// <summary>
    /// Plugs the subclass's abstract callbacks into the virtual list, so the list asks the subclass
    /// for prefab indices and item contents.
    /// </summary>
    private void SetVirtualList()
    {
        _vlist.RequestInterval = 0;
        _vlist.GetItemPrefabIndex = GetItemPrefabIndex;
        _vlist.OnRequestItem = OnRequestItem;
        _vlist.AllowReverseRequest = true;
        _vlist.ClearList();
    }

    protected void OnEnable()
    {
        EventCenter.AddListener("MyFriendNewMsg", OnChatNewMsg);
    }
    protected void OnDisable()
    {
        EventCenter.RemoveListener("MyFriendNewMsg", OnChatNewMsg);
    }

    private void OnChatNewMsg(object obj)
    {
        if (obj == null || !(obj is NewMsgInfo))
        {
            return;
        }

        NewMsgInfo info = (NewMsgInfo)obj;
        if (!NeedAddItem(info))
        {
            return;
        }

        // Only one item is appended per event, so NeedAddItem must accept a message only when it
        // belongs in this list.
        _vlist.AddItems(1);
        // A newer message restarts the scroll, so two quick messages never run two competing
        // lerps.
        if (_cResetBottom != null)
        {
            StopCoroutine(_cResetBottom);
        }
        _cResetBottom = StartCoroutine(ResetBottom());
    }

    IEnumerator ResetBottom()
    {
        var rect = _scrollContentRect.rect;
        // Distance of content hidden below the viewport. Example: content height 2000, anchored y
        // 1000, viewport 500 gives 500, which is over 400, so the view stays put and the button
        // counts the message instead.
        if (rect.height - _scrollContentRect.anchoredPosition.y - _scrollViewRect.rect.height > 400)
        {
            if (_newMsgBtn != null)
            {
                _newMsgBtn.SetActive(true);
            }
            _newMsgCount++;
            if (_newMsgBtnText != null)
            {
                // Counts above 99 show as "99+", with the localized suffix appended.
                _newMsgBtnText.text = _newMsgCount <= 99 ? _newMsgCount.ToString() : "99+";
                _newMsgBtnText.text += Language.GetText("UI.MyFriends.newMsg", true);
            }
            yield break;
        }

        // Waits one frame and then to the end of the frame so the layout includes the new item
        // before scrolling.
        yield return null;
        yield return new WaitForEndOfFrame();

        var time = 0.2f;
        var startPosY = _scrollRect.verticalNormalizedPosition;
        while (time > 0)
        {
            // time/0.2 falls from 1 to 0, moving the position from where it started down to 0, the
            // bottom, over about 0.2 seconds.
            _scrollRect.verticalNormalizedPosition = Mathf.Lerp(0, startPosY, time / 0.2f);
            time -= Time.deltaTime;
            yield return null;
        }
        _scrollRect.verticalNormalizedPosition = 0;
    }

    public void SetChatTypeAndRebuildContent(MyChatMgr.RoomType type)
    {
        _vlist.ClearList();
        _chatType = type;
        // Coroutines cannot start on an inactive object, so only the clear and the type change
        // happen while hidden.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // Stops any running scroll, keyboard or earlier rebuild coroutine so none of them acts on
        // the old list.
        StopAllCoroutines();
        StartCoroutine(RebuildContent());
    }

    IEnumerator RebuildContent()
    {
        _loading.SetActive(true);
        while (NeedWait4Rebuild)
        {
            yield return null;
        }
        _loading.SetActive(false);
        RebuildList();

        _vlist.ForceRebuildLayout();
        // Two frames pass so the forced layout settles before the view snaps to the bottom.
        yield return null;
        yield return null;
        _scrollRect.verticalNormalizedPosition = 0;
    }

    /// <summary>
    /// Subclasses override this to hold the loading indicator until their data is ready;
    /// RebuildContent polls it once per frame.
    /// </summary>
    protected virtual bool NeedWait4Rebuild
    {
        get { return false; }
    }

    private void LateUpdate()
    {
        CheckHideNewMsgBtn();
        CheckMoveContent();
    }

    private void CheckHideNewMsgBtn()
    {
        if (_newMsgBtn == null || !_newMsgBtn.activeInHierarchy)
        {
            return;
        }
        // A normalized position of 0 or less means the reader reached the bottom, so the unread
        // count resets.
        if (_scrollRect.verticalNormalizedPosition <= 0)
        {
            _newMsgCount = 0;
            _newMsgBtn.SetActive(false);
        }
    }

    private void OnBtnNewMsgClick()
    {
        _scrollRect.verticalNormalizedPosition = 0;
        _newMsgCount = 0;
        _newMsgBtn.SetActive(false);
        // The position is set again at the end of the frame in case layout moves it after this
        // click.
        StartCoroutine(ResetVerPos());
    }

    IEnumerator ResetVerPos()
    {
        yield return new WaitForEndOfFrame();
        _scrollRect.verticalNormalizedPosition = 0;
    }

    /// <summary>
    /// Keyboard height in screen pixels: on Android it is the screen height minus the visible
    /// window frame, on iPhone it is the keyboard area, and elsewhere it is 0.
    /// </summary>
    private int KeyboardHeight
    {
        get
        {
            if (Utils.IsAndroid())
            {
                using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    //获得unity当前Activity对象
                    AndroidJavaObject currentActivityObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
                    //获得Window对象
                    AndroidJavaObject window = currentActivityObject.Call<AndroidJavaObject>("getWindow");
                    //获得根视图
                    AndroidJavaObject decorView = window.Call<AndroidJavaObject>("getDecorView");
                    using (AndroidJavaObject rectObject = new AndroidJavaObject("android.graphics.Rect"))
                    {
                        //填充Rect对象
                        decorView.Call("getWindowVisibleDisplayFrame", rectObject);
                        //屏幕高度 减去 rect的height就是键盘的高度
                        var ret = (Screen.height - rectObject.Call<int>("height"));
                        return ret;
                    }
                }
            }

            if (Utils.IsIPhone())
            {
                return (int)TouchScreenKeyboard.area.height;
            }

            return 0;
        }
    }

    private void CheckMoveContent()
    {
        if (!_needMoveContent)
        {
            return;
        }
        if (_keyboardVisible != TouchScreenKeyboard.visible)
        {
            if (_cMove != null)
            {
                StopCoroutine(_cMove);
            }
            // The previous state is passed before it is updated, so a keyboard that was visible
            // and is now hidden gives isDown true and slides the view back.
            _cMove = StartCoroutine(MoveUI(_keyboardVisible));
            _keyboardVisible = TouchScreenKeyboard.visible;
        }
    }

    IEnumerator MoveUI(bool isDown)
    {
        if (isDown)
        {
            yield return new WaitForSeconds(0.2f);
            _scrollViewRect.DOKill();
            _scrollViewRect.DOAnchorPos(Vector2.zero, 0.2f).SetEase(Ease.Linear);
            AudioPlayer.Play("PanelHide.mp3");
            yield break;
        }

        // Subclass reports how much room the content already leaves; that amount is subtracted
        // from the lift.
        var contentPos = SetOffset();
        float height = KeyboardHeight;
        // Polls every frame until the keyboard reports a nonzero height, then waits 0.28 seconds
        // and reads it again.
        while (height == 0)
        {
            //loop waiting for keyboard appear
            height = KeyboardHeight;
            yield return null;
        }
        yield return new WaitForSeconds(0.28f);

        height = KeyboardHeight;
        // Converts pixels to Popup canvas units. Example: 800 px on a 1920 px screen with a
        // 1334-unit canvas gives 555, plus 114 is 669, and with contentPos 300 the view is lifted
        // by 369.
        height = (int)((float)height / Screen.height * (Global.canvas.Popup.transform as RectTransform).rect.height);
        height += 114;
        height = contentPos >= height ? 0 : height - contentPos;
        _scrollViewRect.DOKill();
        _scrollViewRect.DOAnchorPos(Vector2.up * height, 0.2f).SetEase(Ease.Linear);
        AudioPlayer.Play("PanelShow.mp3");
    }

    /// <summary>
    /// Called by the virtual list to choose a prefab for each item index.
    /// </summary>
    protected abstract int GetItemPrefabIndex(int index);

    protected abstract void OnRequestItem(VirtualListItem vItem);

    /// <summary>
    /// Decides whether an incoming message adds a row to this list.
    /// </summary>
    protected abstract bool NeedAddItem(NewMsgInfo info);

    protected abstract void RebuildList();

    protected abstract float SetOffset();
}
